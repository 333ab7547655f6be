// A stand-in for the application server, not the real one: the real server is a whole application
// server over its database. This one answers the SOAP 1.2 calls that the ServiceGate client makes on
// ServiceGate.asmx (LogOn, LogOnTOTP, KeepAlive, LogOff, ProcessXml) and Data.asmx (GetInfo) from the
// "StandIn" section of appsettings.json, so that the example and the tests can drive the real
// connector. Sessions live in memory only. KeepAliveSeconds must be more than 10, because the client
// pings 10 seconds before the session would expire.
// Start: dotnet run --project stubs/ServiceGateServer -- --urls http://127.0.0.1:5080
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Velmetia.Clients.ServiceGate;
using Velmetia.WS.ServiceGate;

namespace ServiceGateServer
{
	public static class Program
	{
		private static readonly XNamespace Soap = "http://www.w3.org/2003/05/soap-envelope";
		private static readonly XNamespace Ws = "http://elrolia.cz/webservices/";

		public static void Main(string[] args)
		{
			Build(args).Run();
		}

		/// <summary>
		/// Builds the stand-in; <paramref name="args"/> may override any setting, e.g. --StandIn:KeepAliveSeconds=11.
		/// Both services are answered under any path, so a redirect URL may point at this server under another path.
		/// </summary>
		public static WebApplication Build(string[] args)
		{
			var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
			var app = builder.Build();
			var settings = app.Configuration.GetSection("StandIn");
			// Session token ("SESSIONID, USERID, PROFILE") -> user id.
			var sessions = new ConcurrentDictionary<string, string>();
			app.MapPost("/{**path}", (HttpRequest request) => _HandleAsync(request, settings, sessions));
			return app;
		}

		private static async Task<IResult> _HandleAsync(HttpRequest request, IConfigurationSection settings, ConcurrentDictionary<string, string> sessions)
		{
			string path = request.Path.Value ?? string.Empty;
			XDocument envelope = await XDocument.LoadAsync(request.Body, LoadOptions.None, request.HttpContext.RequestAborted);
			XElement call = envelope.Root?.Element(Soap + "Body")?.Elements().FirstOrDefault();
			if (call == null || call.Name.Namespace != Ws)
				return Results.BadRequest();
			string Arg(string name) => (string)call.Element(Ws + name) ?? string.Empty;

			string action = call.Name.LocalName;
			string result;
			if (path.EndsWith("/Data.asmx", StringComparison.OrdinalIgnoreCase) && action == "GetInfo")
				result = _GetInfo(settings, Arg("myCode"), Arg("myValue"));
			else if (!path.EndsWith("/ServiceGate.asmx", StringComparison.OrdinalIgnoreCase))
				return Results.NotFound();
			else if (action == "LogOn" || action == "LogOnTOTP")
				result = _LogOn(settings, sessions, Arg("profile"), Arg("username"), Arg("password"),
					action == "LogOnTOTP" ? Arg("tOTPCode") : null, (string)request.Headers.Authorization);
			else if (action == "KeepAlive")
				result = sessions.ContainsKey(Arg("sessionToken")) ? settings["KeepAliveSeconds"] : "ERROR: Unknown session.";
			else if (action == "LogOff")
				result = sessions.TryRemove(Arg("sessionToken"), out _) ? "1" : "ERROR: Unknown session.";
			else if (action == "ProcessXml")
				result = sessions.ContainsKey(Arg("sessionToken")) ? _ProcessXml(Arg("inputXml")) : "ERROR: Unknown session.";
			else
				return Results.NotFound();

			var answer = new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap.NamespaceName),
				new XElement(Soap + "Body", new XElement(Ws + (action + "Response"), new XElement(Ws + (action + "Result"), result))));
			return Results.Text(answer.ToString(SaveOptions.DisableFormatting), "application/soap+xml; charset=utf-8");
		}

		/// <summary>Data.asmx GetInfo: what the server is, or "ERROR: ..." for an unknown code.</summary>
		private static string _GetInfo(IConfigurationSection settings, string code, string value)
		{
			switch (code)
			{
				case "GETREDIRECTINFO":
					return settings["RedirectUrl"] ?? string.Empty;
				case "GETAPPVERSION":
					return settings["Version"];
				case "GETDBPROFILES":
					var profiles = new DbProfileList();
					foreach (var p in settings.GetSection("DbProfiles").GetChildren())
						profiles.Add(new DbProfile(p["Name"], p["Server"], p["Db"]));
					return profiles.BuildXml();
				case "GETLANGUAGES":
					var languages = new LanguageInfoList();
					foreach (var l in settings.GetSection("Languages").GetChildren())
						languages.Add(new LanguageInfo(l["Code"], l["Name"]));
					return languages.BuildXml();
				case "CHECKWEBAPITOKEN":
					// myValue holds attributes, e.g. ' WebApiToken="..."'.
					string token = (string)XElement.Parse("<options " + value + "/>").Attribute("WebApiToken");
					bool valid = settings.GetSection("WebApiTokens").GetChildren().Any(t => t.Value == token);
					return new XElement("WebApiToken", new XAttribute("IsValid", valid),
						new XAttribute("Message", valid ? "Valid token." : "Unknown token.")).ToString();
				default:
					return "ERROR: Unknown code " + code + ".";
			}
		}

		/// <summary>
		/// LogOn/LogOnTOTP: a new session for a user of the profile with that login, password and TOTP code,
		/// or for an access token given as "Bearer token" in the Authorization header.
		/// </summary>
		private static string _LogOn(IConfigurationSection settings, ConcurrentDictionary<string, string> sessions,
			string profile, string login, string password, string totpCode, string authorization)
		{
			if (!settings.GetSection("DbProfiles").GetChildren().Any(p => p["Name"] == profile))
				return "ERROR: Unknown DB profile " + profile + ".";
			string userId;
			if (!string.IsNullOrEmpty(authorization))
			{
				string[] parts = authorization.Split(' ', 2);
				userId = parts.Length == 2 && parts[0] == "Bearer" ? settings["AccessTokens:" + parts[1]] : null;
				if (userId == null)
					return "ERROR: Invalid access token.";
			}
			else
			{
				var user = settings.GetSection("Users").GetChildren().FirstOrDefault(u =>
					u["Profile"] == profile && u["Login"] == login && u["Password"] == password && u["TOTPCode"] == totpCode);
				if (user == null)
					return "ERROR: Invalid login, password or TOTP code.";
				userId = login;
			}
			string sessionToken = Guid.NewGuid().ToString("N") + ", " + userId + ", " + profile;
			sessions[sessionToken] = userId;
			return sessionToken;
		}

		/// <summary>
		/// ProcessXml: the response of the request's own type; a record request hands its records on into the
		/// response (a failure response when it carries none). An unreadable request gives a RESULT error.
		/// </summary>
		private static string _ProcessXml(string inputXml)
		{
			ServiceGateRequest request;
			try
			{
				request = ServiceGateMessage.GetFromXml(inputXml) as ServiceGateRequest
					?? throw new InvalidOperationException("The message is not a request.");
			}
			catch (Exception ex)
			{
				// The library's own RESULT with no XML declaration: <RESULT STATE="FAIL" ...><DETAIL ...><TEXT>why</TEXT></DETAIL></RESULT>.
				return XElement.Parse(_Failure(new ResultResponse(), ex.Message).BuildOutput()).ToString(SaveOptions.DisableFormatting);
			}

			var response = request.CreateResponseInstance();
			response.ServerStart = DateTime.Now;
			DataRecordList records = request switch
			{
				InsertUpdateRequest r => r.Records,
				RetrieveRequest r => r.Records,
				DeleteRequest r => r.Records,
				_ => null
			};
			if (records != null && records.Count == 0)
				_Failure(response, "The request has no records.");
			else if (records != null)
				((RecordResposeBase)response).Records = records;
			response.ServerStop = DateTime.Now;
			return response.BuildOutput();
		}

		/// <summary>Makes the response a failure that tells why.</summary>
		private static ServiceGateResponse _Failure(ServiceGateResponse response, string why)
		{
			response.State = ResponseState.Failure;
			response.Error = new RequestProcessingError { Level = ErrorLevel.Application, Message = why, StackTrace = why, When = DateTime.Now };
			return response;
		}
	}
}
