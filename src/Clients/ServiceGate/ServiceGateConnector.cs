/*
 * Abstract base for connectors that talk to the Data.asmx and ServiceGate.asmx services. Every
 * static Create overload ends in the one that builds a WsServiceGateConnector. The constructor
 * fixes three things for the connector's lifetime: a server URL with a trailing slash, a private
 * copy of the settings, and a trace switched by EnableTracing. Logon, logoff, request processing,
 * server version, profile and language queries are left to subclasses. They can raise
 * ProcessRequestCompleted through InvokeProcessRequestCompletedEvent.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Velmetia.Common.Core;
using Velmetia.WS.ServiceGate;

namespace Velmetia.Clients.ServiceGate
{
    /// <summary>
    /// Connector který je určený pro služby Data.asmx a ServiceGate.asmx
    /// </summary>
    public abstract class ServiceGateConnector : ICommunicationConnector, IRequestProcessable, IRequestProcessableAsync
    {
        #region Members.
        private readonly System.Uri _ServerUrl;
        private ILogOnInfo _LogOnInfo;
        /// <summary>
        /// Internal so that LogOnScope can open trace scopes; its enabled state is read once from
        /// the settings at construction.
        /// </summary>
        internal readonly ServiceGateTrace Trace;
        protected readonly ServiceGateConnectorSettings _Settings;

        #endregion
        #region Properties and indexers.
        /// <summary>
        /// Returns a copy so that callers cannot change the settings in use. The copy is shallow,
        /// so Credentials and Proxy still refer to the same objects.
        /// </summary>
        public ServiceGateConnectorSettings Settings { get { return (ServiceGateConnectorSettings)this._Settings.Clone(); } }
        public System.Uri ServerUrl => this._ServerUrl;

        public abstract string SessionId { get; }
        public abstract bool IsSuspensiveSessionSespended { get; }
        public abstract bool LoggedOn { get; }
        /// <summary>
        /// Names of DB profiles
        /// </summary>
        public abstract string[] DbProfileNames { get; }
        [Obsolete("Use GetDbProfilesAsync instead.")]
        public abstract DbProfileList DbProfiles { get; }
        public abstract Task<DbProfileList> GetDbProfilesAsync(CancellationToken cancellationToken = default);
        public abstract LanguageInfoList Languages { get; }
        public abstract Task<LanguageInfoList> GetLanguagesAsync(CancellationToken cancellationToken = default);
        public ILogOnInfo LogOnInfo { get => this._LogOnInfo; protected set => this._LogOnInfo = value; }

        #endregion
        /// <summary>
        /// Every other Create overload ends here, so the concrete type is always
        /// WsServiceGateConnector.
        /// </summary>
        public static ServiceGateConnector Create(System.Uri serverUrl, ServiceGateConnectorSettings settings)
        {
            return new WsServiceGateConnector(serverUrl, settings);
        }

        /// <summary>
        /// Throws from the Uri constructor if the string is not a valid absolute URL.
        /// </summary>
        public static ServiceGateConnector Create(string serverUrl, ServiceGateConnectorSettings settings)
        {
            return Create(new System.Uri(serverUrl), settings);
        }

        public static ServiceGateConnector Create(string serverUrl)
        {
            return Create(new System.Uri(serverUrl));
        }
        public static ServiceGateConnector Create(System.Uri serverUrl)
        {
            // Uses fresh default settings, for example tracing off and ServiceGate.asmx as the
            // service location.
            return Create(serverUrl, new ServiceGateConnectorSettings());
        }

        internal ServiceGateConnector(System.Uri serverUrl, ServiceGateConnectorSettings settings)
        {
            // Normalising here keeps the invariant that ServerUrl ends its path with '/', which
            // AppendRelativeUri requires.
            this._ServerUrl = UriHelper.CreateValidServerUrl(serverUrl);
            // Cloning means later changes to the caller's settings object do not reach this
            // connector.
            this._Settings = (ServiceGateConnectorSettings)settings.Clone();
            this.Trace = new ServiceGateTrace(this._Settings.EnableTracing);
        }

        #region Connector interface.
        public abstract void LogOn(ILogOnInfo info);
        public abstract Task LogOnAsync(ILogOnInfo info, CancellationToken cancellationToken = default);

        public abstract void LogOff();
        public abstract Task LogOffAsync(CancellationToken cancellationToken = default);
        public abstract Task<bool> TryLogOffAsync(CancellationToken cancellationToken = default);

        #region Interface IRequestProcessable.
        /// <summary>
        /// Odešle daný pokyn předaný ve formě XML skriptu a vrací výsledek jako XML. 
        /// Syntaxe zadávaného skriptu a odpovědi je závislá na dané komunikační službě.
        /// </summary>
        /// <param name="request">Pokyn předávaný jako XML skript</param>
        /// <returns>Výsledek pokynu v XML</returns>
        public abstract string ProcessXml(string request);
        public abstract Task<string> ProcessXmlAsync(string request, CancellationToken cancellationToken = default);
        public abstract ServiceGateResponse ProcessRequest(ServiceGateRequest request);
        public abstract Task<ServiceGateResponse> ProcessRequestAsync(ServiceGateRequest request, CancellationToken cancellationToken = default);

        public event ProcessRequestCompletedEventHandler ProcessRequestCompleted;
        protected void InvokeProcessRequestCompletedEvent(ProcessRequestCompletedEventArgs ea)
        {           
            // The null-conditional call skips raising when nothing is subscribed.
            this.ProcessRequestCompleted?.Invoke(this, ea);
        }
        #endregion

        #endregion
        #region Public and internal interface.
        protected abstract void KeepAlive();
        [Obsolete("Use GetServerVersionAsync instead.")]
        public abstract ServerVersionInfo ServerVersion { get; }
        public abstract Task<ServerVersionInfo> GetServerVersionAsync(CancellationToken cancellationToken = default);
        public bool IsServerUrlEqual(string serverUrl)
        {
            return UriHelper.CreateValidServerUrl(serverUrl) == this.ServerUrl;
        }
        public bool IsServerUrlEqual(System.Uri serverUrl)
        {
            return UriHelper.CreateValidServerUrl(serverUrl) == this.ServerUrl;
        }
        public abstract Task<WebTokenCheckingResult> CheckWebApiTokenAsync(string webApiToken, CancellationToken cancellationToken = default);
        /// <summary>
        /// <see cref="ICommunicationConnector.CurrentApplicationServerUrl"/>
        /// </summary>
        public abstract System.Uri CurrentApplicationServerUrl { get; }

        #endregion        
    }
}
