/*
 * Checks that ServerVersionInfo splits a dotted string into version, patch and hot patch, and
 * gives the text back through ToString.
 */
using Velmetia.Clients.ServiceGate;
using Xunit;

namespace ServiceGate.Tests
{
	public class ServerVersionInfoTests
	{
		[Fact]
		public void ReadsVersionPatchAndHotPatch()
		{
			var v = new ServerVersionInfo("46.24.50");
			Assert.Equal((46, 24, 50), (v.Version, v.Patch, v.HotPatch));
			Assert.Equal("46.24.50", v.ToString());
			Assert.Equal("43-1", new ServerVersionInfo("43-1").ToString());
		}
	}
}
