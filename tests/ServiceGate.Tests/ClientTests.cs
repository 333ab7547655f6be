/*
 * Runs ServiceGateConnector against an application server that StandIn hosts in the test process.
 * Each test starts its own server and disposes it at the end. The tests create connectors from a
 * URL, from settings or from a connection string. They log on and off, send requests as objects or
 * as XML, and read server information. Further tests cover keep-alive, suspensive sessions and
 * tracing. A lost session comes from StandIn.Restart, which brings the server back on the same
 * port without its sessions. Tests that restart keep the first server in a plain variable, because
 * Restart disposes it and a using block disposes the new one.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Velmetia.Clients.ServiceGate;
using Velmetia.Common.Core;
using Velmetia.WS.ServiceGate;
using Xunit;

namespace ServiceGate.Tests
{
	/// <summary>
	/// The connector against the application server's stand-in (stubs/ServiceGateServer),
	/// which each test starts on 127.0.0.1 and stops after.
	/// </summary>
	public class ClientTests
	{
		/// <summary>
		/// A new LogOnInfo on each access, with a profile, login and password the server accepts.
		/// </summary>
		private static LogOnInfo Demo => new LogOnInfo("DEMO", "demo", "demo");

		/// <summary>
		/// A new settings object on each access, so a test can change its copy without touching
		/// other tests.
		/// </summary>
		private static ServiceGateConnectorSettings Persistent => new ServiceGateConnectorSettings { SessionDurability = SessionDurabilityType.Persistent };

		/// <summary>
		/// Two records of class 100, numbers 1 and 2, which the server returns so AssertTwoRecords
		/// can check them.
		/// </summary>
		private static DataRecordList TwoRecords() => new DataRecordList(new[] { new DataRecord(100, 1), new DataRecord(100, 2) });

		private static void AssertTwoRecords(ServiceGateResponse response)
		{
			Assert.Equal(ResponseState.Success, response.State);
			// The cast fails for a response type that carries no records.
			Assert.Equal(new[] { 1, 2 }, ((RecordResposeBase)response).Records.Select(r => r.RecordNumber));
		}

		/// <summary>Polls until the condition holds, for what the connector's timers do.</summary>
		private static void WaitFor(Func<bool> condition)
		{
			// At most 100 polls 50 ms apart, about five seconds; the final assert turns a timeout
			// into a test failure.
			for (int i = 0; i < 100 && !condition(); i++)
				Thread.Sleep(50);
			Assert.True(condition());
		}

		#region Creating a connector

		[Fact]
		public void CreatesConnectorFromUrlSettingsOrConnectionString()
		{
			using var standIn = StandIn.Start();
			// The URL is given without its trailing slash; ServerUrl puts it back, and
			// IsServerUrlEqual matches the form with the slash.
			var fromUrl = ServiceGateConnector.Create(standIn.Url.TrimEnd('/'));
			Assert.Equal(standIn.Url, fromUrl.ServerUrl.ToString());
			Assert.True(fromUrl.IsServerUrlEqual(standIn.Url));

			var fromSettings = ServiceGateConnector.Create(new Uri(standIn.Url), Persistent);
			Assert.Equal(SessionDurabilityType.Persistent, fromSettings.Settings.SessionDurability);

			// SessionExpiration=0 selects a persistent session, as the keyword theory below shows.
			var csb = new ServiceGateConnectionStringBuilder("ServerUrl=" + standIn.Url + ";DbProfile=DEMO;LoginName=demo;Password=demo;SessionExpiration=0");
			// The connector is created from the URL and settings of the builder, and logs on with
			// its log-on info.
			var fromConnectionString = ServiceGateConnector.Create(csb.ServerUrl, csb.GetConnectorSettings());
			fromConnectionString.LogOn(csb.GetLogOnInfo());
			Assert.True(fromConnectionString.LoggedOn);
			fromConnectionString.LogOff();
		}

		[Theory]
		[InlineData("SessionExpiration=90;RequestTimeout=30000;UserConfig=cfg", SessionDurabilityType.Suspensive, 90, 30)]
		[InlineData("sessionexpiration=0;REQUESTTIMEOUT=5000", SessionDurabilityType.Persistent, 3600, 5)]
		[InlineData("", SessionDurabilityType.Suspensive, 3600, 3600)]
		public void ConnectionStringKeywordsGiveSettings(string connectionString, SessionDurabilityType durability, int expirationSeconds, int timeoutSeconds)
		{
			var settings = new ServiceGateConnectionStringBuilder(connectionString).GetConnectorSettings();
			Assert.Equal(durability, settings.SessionDurability);
			Assert.Equal(TimeSpan.FromSeconds(expirationSeconds), settings.SuspensiveSessionExpiration);
			Assert.Equal(TimeSpan.FromSeconds(timeoutSeconds), settings.RequestTimeout);
			Assert.Equal(connectionString.Contains("UserConfig") ? "cfg" : null, settings.UserConfigName);
		}

		[Fact]
		public void ConnectionStringRoundTripsLogOnInfoAndSettingsAndRejectsUnknownKeywords()
		{
			var csb = new ServiceGateConnectionStringBuilder();
			csb.SetLogOnInfo(new LogOnInfo("DEMO", "totp", "totp", "123456", "EN"));
			csb.SetConnectorSettings(new ServiceGateConnectorSettings { SuspensiveSessionExpiration = TimeSpan.FromMinutes(2) });
			var read = new ServiceGateConnectionStringBuilder(csb.ConnectionString);
			// The values are compared without the TOTP code, which the next line checks on its
			// own.
			Assert.True(read.GetLogOnInfo().EqualsInValues(new LogOnInfo("DEMO", "totp", "totp", "EN")));
			Assert.Equal("123456", read.GetLogOnInfo().TOTPCode);
			Assert.Equal(TimeSpan.FromMinutes(2), read.GetConnectorSettings().SuspensiveSessionExpiration);
			// Server is not a keyword of this builder, so the constructor throws
			// ArgumentException.
			Assert.Throws<ArgumentException>(() => new ServiceGateConnectionStringBuilder("Server=x"));

			// A negative timeout written under a culture whose minus sign is not ASCII reads back.
			var culture = System.Globalization.CultureInfo.CurrentCulture;
			System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("sv-SE");
			try
			{
				// InfiniteTimeSpan is minus one millisecond, so the written value has a sign.
				csb.RequestTimeout = Timeout.InfiniteTimeSpan;
				Assert.Equal(Timeout.InfiniteTimeSpan, new ServiceGateConnectionStringBuilder(csb.ConnectionString).RequestTimeout);
			}
			finally
			{
				System.Globalization.CultureInfo.CurrentCulture = culture;
			}
		}

		[Fact]
		public async Task SettingsProxyCarriesTheCalls()
		{
			using var standIn = StandIn.Start();
			// Port 0 makes the system choose a free port, and stopping the listener at once leaves
			// a URL where nothing answers.
			var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
			listener.Start();
			string closed = "http://127.0.0.1:" + ((System.Net.IPEndPoint)listener.LocalEndpoint).Port + "/";
			listener.Stop();
			// Nothing listens at the server URL: only the proxy (the stand-in) can answer.
			var settings = Persistent;
			settings.Proxy = new System.Net.WebProxy(standIn.Url);
			var connector = ServiceGateConnector.Create(closed, settings);
			Assert.Equal(46, (await connector.GetServerVersionAsync()).Version);
			connector.LogOn(Demo);
			connector.LogOff();
		}

		#endregion
		#region LogOn, LogOff

		[Fact]
		public async Task LogsOnWithPasswordTotpOrAccessTokenAndLogsOff()
		{
			using var standIn = StandIn.Start();
			var connector = ServiceGateConnector.Create(standIn.Url, Persistent);
			connector.LogOn(Demo);
			Assert.True(connector.LoggedOn);
			// A session id is 32 characters long.
			Assert.Equal(32, connector.SessionId.Length);
			connector.LogOff();
			Assert.False(connector.LoggedOn);

			await connector.LogOnAsync(new LogOnInfo("DEMO", "totp", "totp", "123456", "CZ"));
			// The first call closes the session and returns true; the second finds none and
			// returns false instead of throwing.
			Assert.True(await connector.TryLogOffAsync());
			Assert.False(await connector.TryLogOffAsync());

			// LogOnScope logs on when built and logs off when disposed, as the check after the
			// block shows.
			using (new LogOnScope(connector, new LogOnInfo("DEMO", new AccessToken(AccessTokenType.Bearer, "access-token"))))
				Assert.True(connector.LoggedOn);
			Assert.False(connector.LoggedOn);

			// A TOTP log-on sends the access token too.
			using (new LogOnScope(connector, new LogOnInfo("DEMO", new AccessToken(AccessTokenType.Bearer, "access-token")) { TOTPCode = "123456" }))
				Assert.True(connector.LoggedOn);
		}

		[Theory]
		[InlineData("DEMO", "demo", "wrong", null)]
		[InlineData("DEMO", "totp", "totp", "000000")]
		[InlineData("DEMO", "totp", "totp", null)]
		[InlineData("NONE", "demo", "demo", null)]
		public async Task WrongLogOnFailsWithConnectorException(string profile, string login, string password, string totpCode)
		{
			using var standIn = StandIn.Start();
			var connector = ServiceGateConnector.Create(standIn.Url, Persistent);
			var ex = await Assert.ThrowsAsync<ConnectorException>(() => connector.LogOnAsync(new LogOnInfo(profile, login, password, totpCode, "CZ")));
			// The server's refusal becomes ErrorType ErrorResponse, and the message keeps the
			// server's "ERROR:" text.
			Assert.Equal(ConnectorErrorType.ErrorResponse, ex.ErrorType);
			Assert.Contains("ERROR:", ex.Message);
			Assert.False(connector.LoggedOn);
			// An unknown bearer token fails the same way.
			await Assert.ThrowsAsync<ConnectorException>(() => connector.LogOnAsync(new LogOnInfo("DEMO", new AccessToken(AccessTokenType.Bearer, "unknown"))));
		}

		[Fact]
		public async Task UnknownSessionOrNotLoggedOnFailsWithConnectorException()
		{
			var standIn = StandIn.Start();
			var connector = ServiceGateConnector.Create(standIn.Url, Persistent);
			// LogOff before any log-on fails with ErrorType NotLoggedOn.
			Assert.Equal(ConnectorErrorType.NotLoggedOn, (await Assert.ThrowsAsync<ConnectorException>(() => connector.LogOffAsync())).ErrorType);
			connector.LogOn(Demo);
			using (standIn = standIn.Restart())
			{
				// LogOff after a restart does not log on again: it fails with the server's message
				// and leaves the connector logged off.
				var ex = await Assert.ThrowsAsync<ConnectorException>(() => connector.LogOffAsync());
				Assert.Contains("ERROR: Unknown session", ex.Message);
				Assert.False(connector.LoggedOn);
			}
		}

		#endregion
		#region ProcessXml, ProcessRequest

		[Fact]
		public async Task ProcessesXmlAndRequestsSyncAndAsync()
		{
			using var standIn = StandIn.Start();
			var connector = ServiceGateConnector.Create(standIn.Url, Persistent);
			connector.LogOn(Demo);
			ProcessRequestCompletedEventArgs completed = null;
			// The handler keeps the last event so its response can be compared by reference.
			connector.ProcessRequestCompleted += (sender, e) => completed = e;

			AssertTwoRecords(connector.ProcessRequest(new InsertUpdateRequest(TwoRecords())));
			var response = await connector.ProcessRequestAsync(new RetrieveRequest(TwoRecords()));
			Assert.IsType<RetrieveResponse>(response);
			AssertTwoRecords(response);
			// The event carries the very response object that the awaited call returned.
			Assert.Same(response, completed.Response);

			// The request object is turned into XML text, sent as text, and the returned XML is
			// parsed back into a response.
			string xml = new DeleteRequest { Records = TwoRecords() }.BuildOutput();
			AssertTwoRecords((DeleteResponse)ServiceGateMessage.GetFromXml(connector.ProcessXml(xml)));
			AssertTwoRecords((DeleteResponse)ServiceGateMessage.GetFromXml(await connector.ProcessXmlAsync(xml)));
			connector.LogOff();
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public async Task FailureResponseThrowsOnlyWhenThrowExceptionOnFailureResponse(bool throwOnFailure)
		{
			var standIn = StandIn.Start();
			var settings = Persistent;
			settings.ThrowExceptionOnFailureResponse = throwOnFailure;
			var connector = ServiceGateConnector.Create(standIn.Url, settings);
			connector.LogOn(Demo);
			int completed = 0;
			connector.ProcessRequestCompleted += (sender, e) => completed++;
			var request = new RetrieveRequest();
			if (throwOnFailure)
			{
				// The server answers a retrieve with no records with a failure state, which
				// becomes RequestProcessingException only when the setting is on.
				Assert.Throws<RequestProcessingException>(() => connector.ProcessRequest(request));
				await Assert.ThrowsAsync<RequestProcessingException>(() => connector.ProcessRequestAsync(request));
			}
			else
			{
				var response = connector.ProcessRequest(request);
				Assert.Equal(ResponseState.Failure, response.State);
				Assert.Equal("The request has no records.", response.Error.Message);
				Assert.Equal(ResponseState.Failure, (await connector.ProcessRequestAsync(request)).State);
			}
			// The answer to the retry after a lost session follows the same rule.
			using (standIn = standIn.Restart())
			{
				if (throwOnFailure)
					await Assert.ThrowsAsync<RequestProcessingException>(() => connector.ProcessRequestAsync(request));
				else
					Assert.Equal(ResponseState.Failure, (await connector.ProcessRequestAsync(request)).State);
			}
			// Both branches make one synchronous and two asynchronous calls and count 2 in the
			// end, so a failure that throws raises the event as often as one that returns.
			Assert.Equal(2, completed);
		}

		[Fact]
		public async Task ConcurrentRequestsOnOneConnectorAllSucceed()
		{
			using var standIn = StandIn.Start();
			var connector = ServiceGateConnector.Create(standIn.Url, Persistent);
			connector.LogOn(Demo);
			// Five rounds of six requests in flight at once on the same connector and session.
			for (int round = 0; round < 5; round++)
				foreach (var response in await Task.WhenAll(Enumerable.Range(0, 6).Select(_ => connector.ProcessRequestAsync(new RetrieveRequest(TwoRecords())))))
					AssertTwoRecords(response);
			connector.LogOff();
		}

		[Fact]
		public async Task ErrorAndResultRepliesThrowConnectorException()
		{
			var standIn = StandIn.Start();
			var connector = ServiceGateConnector.Create(standIn.Url, Persistent);
			connector.LogOn(Demo);
			// A request the server cannot read: <RESULT STATE="FAIL" ...><DETAIL ...><TEXT>why</TEXT></DETAIL></RESULT>.
			var ex = Assert.Throws<ConnectorException>(() => connector.ProcessXml("<NOREQUEST/>"));
			Assert.Contains("NOREQUEST", ex.Message);

			// The session is lost and the log-on that retries it fails: "ERROR: ..." stays.
			using (standIn = standIn.Restart("Users:0:Password=changed"))
			{
				ex = Assert.Throws<ConnectorException>(() => connector.ProcessXml(new RetrieveRequest(TwoRecords()).BuildOutput()));
				Assert.Contains("ERROR: Unknown session", ex.Message);
				ex = await Assert.ThrowsAsync<ConnectorException>(() => connector.ProcessRequestAsync(new RetrieveRequest(TwoRecords())));
				Assert.Contains("ERROR: Unknown session", ex.Message);
			}
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public async Task LostSessionIsRetriedOnceAfterANewLogOn(bool async)
		{
			var standIn = StandIn.Start();
			var connector = ServiceGateConnector.Create(standIn.Url, Persistent);
			connector.LogOn(Demo);
			// The old session id is kept to show that a new session replaces it.
			string lostSession = connector.SessionId;
			using (standIn = standIn.Restart())
			{
				var request = new RetrieveRequest(TwoRecords());
				// The request meets an unknown session; the connector logs on again with its
				// stored log-on info and sends the request once more, and the caller sees only the
				// success.
				AssertTwoRecords(async ? await connector.ProcessRequestAsync(request) : connector.ProcessRequest(request));
				Assert.NotEqual(lostSession, connector.SessionId);
				connector.LogOff();
			}
		}

		#endregion
		#region Server information

		[Fact]
		public async Task ReadsProfilesLanguagesVersionTokensAndRedirect()
		{
			using var standIn = StandIn.Start();
			var connector = ServiceGateConnector.Create(standIn.Url, Persistent);
			// Names come in server order.
			Assert.Equal(new[] { "DEMO", "TEST" }, (await connector.GetDbProfilesAsync()).GetNames());
			// DbProfileNames lists the same names.
			Assert.Equal(new[] { "DEMO", "TEST" }, connector.DbProfileNames);
			Assert.Equal("demo", (await connector.GetDbProfilesAsync())["DEMO"].DatabaseName);
			var languages = await connector.GetLanguagesAsync();
			Assert.Equal(new[] { "CZ", "EN" }, languages.GetCodes());
			// The lower-case code "en" finds the language listed as EN, so lookups ignore case.
			Assert.Equal("English", languages["en"].Name);
			var version = await connector.GetServerVersionAsync();
			Assert.Equal((46, 24, 50), (version.Version, version.Patch, version.HotPatch));
			// SystemVersion combines Version, Patch and HotPatch into one Version.
			Assert.Equal(new Version(46, 24, 50), version.SystemVersion);
			Assert.True((await connector.CheckWebApiTokenAsync("web-api-token")).IsValid);
			var unknown = await connector.CheckWebApiTokenAsync("unknown");
			// An unknown token gives IsValid false with the server's message.
			Assert.Equal(((bool?)false, "Unknown token."), (unknown.IsValid, unknown.Message));
			// Without a redirect the current server is the one the connector was created with.
			Assert.Equal(standIn.Url, connector.CurrentApplicationServerUrl.ToString());

			// A server that redirects to another one: the connector works with the other one.
			using var redirecting = StandIn.Start("RedirectUrl=" + standIn.Url);
			var redirected = ServiceGateConnector.Create(redirecting.Url, Persistent);
			// The connector already resolves to the first server before any log-on.
			Assert.Equal(standIn.Url, redirected.CurrentApplicationServerUrl.ToString());
			redirected.LogOn(Demo);
			Assert.True(redirected.LoggedOn);
			redirected.LogOff();
		}

		[Fact]
		public async Task ExampleRunsAndReportsAWrongPassword()
		{
			using var standIn = StandIn.Start();
			// The example writes its errors to Console.Error, so the stream is captured here and
			// restored in finally for the tests that follow.
			var error = new StringWriter();
			var standardError = Console.Error;
			Console.SetError(error);
			try
			{
				// The example returns 0 when it runs through and 1 when its log-on is refused.
				Assert.Equal(0, await ServiceGateExample.Program.Main(new[] { standIn.Url, "DEMO", "demo", "demo" }));
				Assert.Equal(1, await ServiceGateExample.Program.Main(new[] { standIn.Url, "DEMO", "demo", "wrong" }));
			}
			finally
			{
				Console.SetError(standardError);
			}
			Assert.Contains("ERROR: Invalid login", error.ToString());
		}

		#endregion
		#region Keep-alive and suspensive sessions

		[Fact]
		public async Task KeepAliveRenewsALostSessionAndSuspensiveSessionSleepsAndWakes()
		{
			// KeepAliveSeconds=11: the connector pings every second (10 s before expiry).
			var standIn = StandIn.Start("KeepAliveSeconds=11");
			var connector = ServiceGateConnector.Create(standIn.Url, Persistent);
			connector.LogOn(Demo);
			string lostSession = connector.SessionId;
			using (standIn = standIn.Restart())
			{
				// The next keep-alive gets "ERROR: ..." and logs on anew, with no request sent.
				WaitFor(() => connector.SessionId != lostSession && connector.SessionId != string.Empty);
				connector.LogOff();

				// Default durability with a 200 ms idle expiration, so the session is suspended
				// soon after log-on.
				var settings = new ServiceGateConnectorSettings { SuspensiveSessionExpiration = TimeSpan.FromMilliseconds(200) };
				var suspensive = ServiceGateConnector.Create(standIn.Url, settings);
				suspensive.LogOn(Demo);
				string idleSession = suspensive.SessionId;
				WaitFor(() => suspensive.IsSuspensiveSessionSespended);
				Assert.True(suspensive.LoggedOn);
				// While suspended the connector stays logged on but holds no session id.
				Assert.Equal(string.Empty, suspensive.SessionId);
				// The next request wakes the session with a new log-on and a new session id.
				AssertTwoRecords(suspensive.ProcessRequest(new RetrieveRequest(TwoRecords())));
				Assert.False(suspensive.IsSuspensiveSessionSespended);
				Assert.NotEqual(idleSession, suspensive.SessionId);

				// An async request that fails still counts as completed, so the session goes on suspending.
				await Assert.ThrowsAnyAsync<OperationCanceledException>(() => suspensive.ProcessRequestAsync(new RetrieveRequest(TwoRecords()), new CancellationToken(true)));
				AssertTwoRecords(await suspensive.ProcessRequestAsync(new RetrieveRequest(TwoRecords())));
				WaitFor(() => suspensive.IsSuspensiveSessionSespended);
				suspensive.LogOff();

				// A connector whose log-on failed is not made logged on by its idle timer.
				var failed = ServiceGateConnector.Create(standIn.Url, settings);
				await Assert.ThrowsAsync<ConnectorException>(() => failed.LogOnAsync(new LogOnInfo("DEMO", "demo", "wrong")));
				// 400 ms is twice the idle expiration, so the idle timer has had time to fire.
				Thread.Sleep(400);
				Assert.False(failed.LoggedOn);
			}

			// A server that keeps failing the keep-alive: the log-on still ends, logged on.
			using var failing = StandIn.Start("KeepAliveSeconds=none");
			var failingKeepAlive = ServiceGateConnector.Create(failing.Url, Persistent);
			failingKeepAlive.LogOn(Demo);
			Assert.True(failingKeepAlive.LoggedOn);
			await failingKeepAlive.TryLogOffAsync();
		}

		#endregion
		#region Tracing

		[Fact]
		public void TracesEachCallWhenEnableTracingIsSet()
		{
			using var standIn = StandIn.Start();
			var settings = Persistent;
			settings.EnableTracing = true;
			var connector = ServiceGateConnector.Create(standIn.Url, settings);
			// The trace file is fixed: C:\SGA_TRACE.TXT (a file of that name in the working directory off Windows).
			string file = @"C:\SGA_TRACE.TXT";
			try
			{
				connector.LogOn(Demo);
				connector.ProcessRequest(new RetrieveRequest(TwoRecords()));
				connector.LogOff();
				string trace = File.ReadAllText(file);
				Assert.StartsWith("STARTED: ", trace);
				// Entries for log-on, keep-alive, request processing and log-off must each appear.
				foreach (string row in new[] { "_LogOn START", "_LogOn END", "KeepAlive START", "_ProcessXmlOnlyOnce START", "_LogOff END" })
					Assert.Contains(row, trace);
				// A successful run writes no exception entry.
				Assert.DoesNotContain("EXCEPTION", trace);
			}
			finally
			{
				File.Delete(file);
			}
		}

		#endregion
	}
}
