using System;
using System.Threading;
using Velmetia.Clients.ServiceGate.Services;

using System.Threading.Tasks;
using System.Net;

namespace Velmetia.Clients.ServiceGate
{
    /// <summary>
    /// Konkrétní implementace <see cref="IDataProxy"/>, 
    /// používá <see cref="SoapDataClient"/>
    /// </summary>
    internal class WsDataProxy : IDataProxy, IServiceProxy
    {
        private SoapDataClient _service;

        /// <summary>
        /// Url serveru.
        /// Address in the following format: scheme://domain:port/path?query.
        /// </summary>
        public string Url
        {
            get { return _service.Url.ToString(); }
            // new Uri throws on null or on a relative or malformed address.
            set { _service.Url = new Uri(value); }
        }

        /// <summary>
        /// Gets or sets the time-out value in milliseconds.
        /// </summary>
        public int Timeout
        {
            // Convert.ToInt32 rounds to the nearest integer and throws OverflowException above
            // int.MaxValue milliseconds.
            get { return Convert.ToInt32(_service.Timeout.TotalMilliseconds); }
            set
            {
                // Zero and negative values both map to TimeSpan.Zero.
                if ( value > 0 )
                {
                    _service.Timeout = TimeSpan.FromMilliseconds(value);
                }
                else
                {
                    _service.Timeout = TimeSpan.Zero;
                }
            }
        }

        public bool? ConfigureAwait
        {
            get { return _service.ConfigureAwait; }
            set { _service.ConfigureAwait = value; }
        }

        /// <summary>
        /// Přihlašovací údaje pro autentifikaci klienta.
        /// Předává se do <see cref="SoapDataClient.Credentials"/>.
        /// </summary>
        public ICredentials Credentials
        {
            get { return _service.Credentials; }
            set { _service.Credentials = value; }
        }
        /// <summary>
        /// Proxy server
        /// </summary>
        public IWebProxy Proxy { get { return _service.Proxy; } set { _service.Proxy = value; } }



        public Task<string> GetInfoAsync(string myCode, string myValue, CancellationToken cancellationToken = default(CancellationToken))
        {
            return _service.GetInfoAsync(myCode, myValue, cancellationToken);
        }

        /// <summary>
        /// Every member delegates to this one client instance.
        /// </summary>
        public WsDataProxy()
        {
            this._service = new SoapDataClient();
        }
    }
}
