using System;
using System.Linq;
using Microsoft.AspNetCore.Builder;

namespace ServiceGate.Tests
{
	/// <summary>
	/// The application server's stand-in (stubs/ServiceGateServer) hosted in this process on 127.0.0.1,
	/// with its appsettings.json and the given overrides of its StandIn section ("KeepAliveSeconds=11").
	/// </summary>
	internal sealed class StandIn : IDisposable
	{
		private readonly WebApplication _App;
		private readonly string[] _Settings;

		/// <summary>The server URL, e.g. "http://127.0.0.1:41234/".</summary>
		public string Url { get; }

		private StandIn(int port, string[] settings)
		{
			this._Settings = settings;
			var args = new[] { "--urls", "http://127.0.0.1:" + port, "--Logging:LogLevel:Default=Warning" }
				.Concat(settings.Select(s => "--StandIn:" + s)).ToArray();
			this._App = ServiceGateServer.Program.Build(args);
			this._App.StartAsync().GetAwaiter().GetResult();
			this.Url = this._App.Urls.Single() + "/";
		}

		/// <summary>Starts the stand-in on a free port.</summary>
		public static StandIn Start(params string[] settings) => new StandIn(0, settings);

		/// <summary>Stops and starts again on the same port, so its sessions are lost as when the server restarts.</summary>
		public StandIn Restart(params string[] settings)
		{
			this.Dispose();
			return new StandIn(new Uri(this.Url).Port, settings.Length > 0 ? settings : this._Settings);
		}

		public void Dispose()
		{
			this._App.StopAsync().GetAwaiter().GetResult();
			this._App.DisposeAsync().AsTask().GetAwaiter().GetResult();
		}
	}
}
