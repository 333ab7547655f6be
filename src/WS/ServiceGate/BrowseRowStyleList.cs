/*
 * Declares an internal list of BrowseRowStyle with no added members.
 */
namespace Velmetia.WS.ServiceGate
{
	internal sealed class BrowseRowStyleList : ServiceGateList<BrowseRowStyle>
	{
	}
}
