using System;
using System.ComponentModel;
using System.Net;
using System.Threading.Tasks;
using Velmetia.Clients.ServiceGate.Services;

namespace Velmetia.Clients.ServiceGate
{
    /// <summary>
    /// Separated new proxy class, use of <see cref="Velmetia.Clients.ServiceGate.Services.SoapServiceGateClient"/>
    /// </summary>
    internal class WsServiceGateProxy : IServiceGateProxy
    {
        #region VýmaznáInstanční část

        /// <summary>
        /// Each proxy owns its own SOAP client, so the settings below apply to this instance only.
        /// </summary>
        internal WsServiceGateProxy()
        {
            this._service = new SoapServiceGateClient();
        }

        #endregion VýmaznáInstanční část
        #region Podpora IServiceProxy

        /// <summary>The wrappet internal proxy service component</summary>
        private SoapServiceGateClient _service;

        /// <summary>Sets the ConfigureAwait of wrappet internal proxy service component.</summary>
        public bool? ConfigureAwait { get => this._service.ConfigureAwait; set => this._service.ConfigureAwait = value; }

        /// <summary>Sets the URL of wrappet internal proxy service component.</summary>
        public string Url { get => this._service.Url.ToString(); set => this._service.Url = new Uri(value); }

        /// <summary>Sets the Timeout value in milliseconds for wrappet internal proxy service component.</summary>
        public int Timeout
        {
            // Reads the client timeout back as whole milliseconds; a value set as zero or negative
            // reads back as 0.
            get => Convert.ToInt32(this._service.Timeout.TotalMilliseconds);
            set
            {
                // Zero and negative values both map to TimeSpan.Zero, which the base client treats
                // as "keep the HttpClient default" rather than "time out at once". For example, -5
                // is stored as TimeSpan.Zero.
                if (value > 0)
                    this._service.Timeout = TimeSpan.FromMilliseconds(value);
                else
                    this._service.Timeout = TimeSpan.Zero;
            }
        }

        /// <summary>Sets the Credentials of wrappet internal proxy service component.</summary>
        public ICredentials Credentials { get => this._service.Credentials; set => this._service.Credentials = value; }

        /// <summary>Sets the Proxy of wrappet internal proxy service component.</summary>
        public IWebProxy Proxy { get => this._service.Proxy; set => this._service.Proxy = value; }

        #endregion Podpora IServiceProxy
        #region Podpora IServiceGateProxy

        // metody KeepAlive a ProcessXml pro synchronní použití:
        public string KeepAlive(string sessionToken) => this._service.KeepAliveAsync(sessionToken).Result;
        public Task<string> LogOffAsync(string sessionToken, System.Threading.CancellationToken cancellationToken = default) => this._service.LogOffAsync(sessionToken, cancellationToken);
        /// <summary>
        /// A non-blank authorization makes the base client send this one LogOn over a separate,
        /// short-lived HttpClient.
        /// </summary>
        public Task<string> LogOnAsync(string profile, string username, string password, string language, string options, string authorization = null, System.Threading.CancellationToken cancellationToken = default) => this._service.LogOnAsync(profile, username, password, language, options, authorization, cancellationToken);
        public Task<string> LogOnTOTPAsync(string profile, string username, string password, string tOTPCode, string language, string options, string authorization = null, System.Threading.CancellationToken cancellationToken = default) => this._service.LogOnTOTPAsync(profile, username, password, tOTPCode, language, options, authorization, cancellationToken);
        /// <summary>
        /// Blocks the caller on .Result until the SOAP call finishes; a failure surfaces wrapped in
        /// AggregateException, not as the original exception.
        /// </summary>
        public string ProcessXml(string sessionToken, string inputXml) => this._service.ProcessXmlAsync(sessionToken, inputXml).Result;
        public Task<string> ProcessXmlAsync(string sessionToken, string inputXml, System.Threading.CancellationToken cancellationToken = default) => this._service.ProcessXmlAsync(sessionToken, inputXml, cancellationToken);

        #endregion Podpora IServiceGateProxy
    }


    #region class ProcessXmlCompletedEventArgs : Vrací výsledek metody ProcessXml
    /// <summary>
    /// Contains information about completed ProcessXml request.
    /// </summary>
    public class ProcessXmlCompletedEventArgs : AsyncCompletedEventArgs
    {
        /// <summary>
        /// Raw operation outputs; only index 0 is read, and it is read as the string result.
        /// </summary>
        private object[] results;

        /// <summary>
        /// Original incoming request
        /// </summary>
        public string Request { get; }

        /// <summary>
        /// Creates new instance of <see cref="ProcessXmlCompletedEventArgs" />.
        /// </summary>
        public ProcessXmlCompletedEventArgs(string request, object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.Request = request;
            this.results = results;
        }

        /// <summary>
        /// exported result.
        /// </summary>
        public string Result
        {
            get
            {
                // Throws the stored error, wrapped in TargetInvocationException, or throws
                // InvalidOperationException when cancelled, before the array is touched.
                this.RaiseExceptionIfNecessary();
                // Requires results to be non-null with a string, or null, at index 0; an empty
                // array throws IndexOutOfRangeException.
                return (string)this.results[0];
            }
        }

        /// <summary>
        /// exported response.
        /// </summary>
        public Velmetia.WS.ServiceGate.ServiceGateResponse Response { get; set; }
    }
    #endregion
    #region class KeepAliveCompletedEventArgs : Vrací výsledek metody KeepAlive
    /// <summary>
    /// Contains information about completed KeepAlive request.
    /// </summary>
    public class KeepAliveCompletedEventArgs : AsyncCompletedEventArgs
    {
        /// <summary>
        /// Only index 0 is read, as the string result.
        /// </summary>
        private object[] results;

        /// <summary>
        /// Creates new instance of <see cref="KeepAliveCompletedEventArgs" />.
        /// </summary>
        public KeepAliveCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        /// <summary>
        /// exported result.
        /// </summary>
        public string Result
        {
            get
            {
                // Failed or cancelled operations throw here, so results is only read after a
                // successful completion.
                this.RaiseExceptionIfNecessary();
                return (string)this.results[0];
            }
        }
    }
    #endregion
}
