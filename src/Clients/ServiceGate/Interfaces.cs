using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Velmetia.Clients.ServiceGate
{
	/// <summary>A connector that logs on to a communication service.</summary>
	public interface ICommunicationConnector
	{
		bool LoggedOn { get; }
		Uri CurrentApplicationServerUrl { get; }
		void LogOn(ILogOnInfo info);
		Task LogOnAsync(ILogOnInfo info, CancellationToken cancellationToken = default);
		void LogOff();
		Task LogOffAsync(CancellationToken cancellationToken = default);
		Task<bool> TryLogOffAsync(CancellationToken cancellationToken = default);
	}

	/// <summary>Log on information, see <see cref="LogOnInfo"/>.</summary>
	public interface ILogOnInfo
	{
		string DbProfile { get; set; }
		string LoginName { get; set; }
		string Password { get; set; }
		string TOTPCode { get; set; }
		string Language { get; set; }
		AccessToken AuthorizationToken { get; set; }
		bool EqualsInValues(ILogOnInfo li);
		ILogOnInfo Clone();
	}

	/// <summary>Settings common to the SOAP service proxies.</summary>
	internal interface IServiceProxy
	{
		ICredentials Credentials { get; set; }
		IWebProxy Proxy { get; set; }
		bool? ConfigureAwait { get; set; }
	}

	/// <summary>Calls of the ServiceGate.asmx service.</summary>
	internal interface IServiceGateProxy
	{
		Task<string> LogOnAsync(string profile, string username, string password, string language, string options, string authorization = null, CancellationToken cancellationToken = default);
		Task<string> LogOnTOTPAsync(string profile, string username, string password, string tOTPCode, string language, string options, string authorization = null, CancellationToken cancellationToken = default);
		Task<string> LogOffAsync(string sessionToken, CancellationToken cancellationToken = default);
		Task<string> ProcessXmlAsync(string sessionToken, string inputXml, CancellationToken cancellationToken = default);
	}

	/// <summary>Calls of the Data.asmx service.</summary>
	internal interface IDataProxy
	{
		Task<string> GetInfoAsync(string myCode, string myValue, CancellationToken cancellationToken = default);
	}

	/// <summary>Type of a <see cref="ConnectorException"/>.</summary>
	public enum ConnectorErrorType
	{
		ErrorResponse,
		NotLoggedOn
	}

	/// <summary>How a connector keeps its session.</summary>
	public enum SessionDurabilityType
	{
		Persistent,
		Suspensive
	}
}
