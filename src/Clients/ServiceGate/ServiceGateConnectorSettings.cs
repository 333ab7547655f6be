using System;
using System.Net;
using Velmetia.Common.Core;

namespace Velmetia.Clients.ServiceGate
{
    /// <summary>
    /// Nastavení <see cref="ServiceGateConnector"/>
    /// </summary>
    public sealed class ServiceGateConnectorSettings : ICloneable
    {
        #region Internals
        /// <summary>
        /// Timeout výchozí pro operaci LogOn
        /// </summary>
        internal readonly TimeSpan LogOnTimeout = TimeSpan.FromSeconds(100);
        /// <summary>
        /// Timeout výchozí pro operaci LogOff
        /// </summary>
        internal readonly TimeSpan LogOffTimeout = TimeSpan.FromSeconds(100);
        /// <summary>
        /// Timeout výchozí pro operaci KeepAlive.
        /// </summary>
        internal readonly TimeSpan KeepAliveTimeout = TimeSpan.FromSeconds(100);
        #endregion

        #region Privates
        /// <summary>
        /// <see cref="ServiceGateConnectorSettings.ThrowExceptionOnFailureResponse"/>
        /// </summary>
        private bool _ThrowExceptionOnFailureResponse = true;
        /// <summary>
        /// <see cref="ServiceGateConnectorSettings.SessionDurability"/>
        /// </summary>
        private SessionDurabilityType _SessionDurability = SessionDurabilityType.Suspensive;
        /// <summary>
        /// <see cref="ServiceGateConnectorSettings.SuspensiveSessionExpiration"/>
        /// </summary>
        private TimeSpan _SuspensiveSessionExpiration = TimeSpan.FromHours(1);
        /// <summary>
        /// <see cref="ServiceGateConnectorSettings.Credentials"/>
        /// </summary>
        private ICredentials _Credentials = CredentialCache.DefaultCredentials;
        /// <summary>
        /// <see cref="ServiceGateConnectorSettings.Proxy"/>
        /// </summary>
        private IWebProxy _Proxy = WebRequest.DefaultWebProxy;
        /// <summary>
        /// <see cref="ServiceGateConnectorSettings.UserConfigName"/>
        /// </summary>
        private string _UserConfigName;
        /// <summary>
        /// <see cref="ServiceGateConnectorSettings.RequestTimeout"/>
        /// </summary>
        private System.TimeSpan _RequestTimeout = TimeSpan.FromHours(1);
        /// <summary>
        /// <see cref="EnableTracing"/>
        /// </summary>
        private bool _EnableTracing = false;
        /// <summary>
        /// <see cref="ApplicationServiceLocation"/>
        /// </summary>
        private string _ApplicationServiceLocation = "ServiceGate.asmx";
        /// <summary>
        /// <see cref="RedirectionServiceLocation"/>
        /// </summary>
        private string _RedirectionServiceLocation = "Data.asmx";
        /// <summary>
        /// <see cref="ConfigureAwait"/>
        /// </summary>
        private bool? _ConfigureAwait = null;
        #endregion

        /// <summary>
        /// Pokud je uveden <c>true</c>, pak jakákoli funkce serveru která akceptuje výstup <c>StatusCode.Ok</c> 
        /// zato akceptuje i výstup <c>StatusCode.NotOk</c> vygeneruje Exception.
        /// Pokud je uveden <c>false</c>
        /// </summary>
        public bool ThrowExceptionOnFailureResponse { get => this._ThrowExceptionOnFailureResponse; set => this._ThrowExceptionOnFailureResponse = value; }
        /// <summary>
        /// Trvalost Session
        /// </summary>
        public SessionDurabilityType SessionDurability { get => this._SessionDurability; set => this._SessionDurability = value; }
        /// <summary>
        /// Lhůta do expirace Suspensive session, která běží mimo spojení. 
        /// Každé obsloužené volání session obnovuje toto její čítání.
        /// Výchozí = 1 hodina.
        /// </summary>
        public TimeSpan SuspensiveSessionExpiration { get => this._SuspensiveSessionExpiration; set => this._SuspensiveSessionExpiration = value; }
        /// <summary>
        /// Objekt <see cref="ICredentials"/> předaný z aplikace při tvorbě objektu <see cref="ServiceGateConnector"/>. 
        /// Tento objekt je předáván WebRequestu a může být používán pro autentifikaci do <see cref="ServiceGateConnector.ServerUrl"/>.
        /// Pokud není uvedeno, je použit <see cref="CredentialCache.DefaultCredentials"/>.
        /// </summary>
        public ICredentials Credentials { get => this._Credentials; set => this._Credentials = value; }
        /// <summary>
        /// Instance <see cref="IWebProxy"/> která bude použita při tvorbě <see cref="WebRequest"/>. 
        /// Pokud není předána, je použita <see cref="WebRequest.DefaultWebProxy"/>.
        /// </summary>
        public IWebProxy Proxy { get => this._Proxy; set => this._Proxy = value; }
        /// <summary>
        /// Naplní se pouze na SVR serveru při instanciaci <see cref="ILogOnInfoClient"/>
        /// </summary>
        public string UserConfigName { get => this._UserConfigName; set => this._UserConfigName = value; }
        /// <summary>
        /// Časový limit pro request
        /// </summary>
        public TimeSpan RequestTimeout { get => this._RequestTimeout; set => this._RequestTimeout = value; }
        /// <summary>
        /// Zapnout tracování
        /// </summary>
        internal bool EnableTracing { get => this._EnableTracing; set => this._EnableTracing = value; }
        /// <summary>
        /// Umístění servisy na serveru vzhledem k <see cref="ServiceGateConnector.ServerUrl"/>. Defaultní je <c>ServiceGate.asmx</c>.
        /// </summary>
        public string ApplicationServiceLocation { get => this._ApplicationServiceLocation; set => this._ApplicationServiceLocation = value; }
        /// <summary>
        /// Umístění souboru Data.asmx na serveru vzhledem k <see cref="ServiceGateConnector.ServerUrl"/>. Defaultní je <c>Data.asmx</c>.
        /// </summary>
        public string RedirectionServiceLocation { get => this._RedirectionServiceLocation; set => this._RedirectionServiceLocation = value; }
        /// <summary>
        /// Odpovídá stejně pojmenované vlastnosti konfigurace .Net připojení pro webové služby
        /// </summary>
        public bool? ConfigureAwait { get => this._ConfigureAwait; set => this._ConfigureAwait = value; }

        #region ICloneable
        /// <summary>
        /// Shallow copy: Credentials and Proxy are shared by reference with the clone, and all
        /// other fields are values or strings.
        /// </summary>
        public object Clone()
        {
            // Also copies the internal timeouts, which are readonly defaults of 100 seconds each.
            return this.MemberwiseClone();
        }
        #endregion
    }
}
