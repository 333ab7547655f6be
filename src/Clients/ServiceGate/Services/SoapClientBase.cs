using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace Velmetia.Clients.ServiceGate.Services
{
    /// <summary>
    /// Abstraktní bázová třída pro SOAP-měnič objekt.
    /// </summary>
    internal abstract class SoapClientBase : IServiceProxy, IDisposable
    {
        #region Public property

#pragma warning disable CS3003 // Type is not CLS-compliant
        /// <summary>
        /// SOAP 1.2 envelope namespace. It matches the application/soap+xml content type used
        /// below, and SoapEnvelope looks up Header, Body and Fault under it.
        /// </summary>
        internal static readonly XNamespace SoapScheme = "http://www.w3.org/2003/05/soap-envelope";
#pragma warning restore CS3003 // Type is not CLS-compliant

        private Uri _url;
        private ICredentials _credentials;
        private TimeSpan _timeout;
        private IWebProxy _proxy;
        private bool? _ConfigureAwait;
        private HttpClient _client;
        private HttpClientHandler _handler;

        /// <summary>
        /// Adresa webové služby.
        /// </summary>
        public Uri Url
        {
            get { return this._url; }
            set
            {
                // Every setter drops the cached HttpClient, because URL, credentials, proxy and
                // timeout are copied into the handler and client only at creation. The next
                // request builds a new client.
                this._url = value;
                this._discardClient();
            }
        }
        /// <summary>
        /// Dodatečné přihlašovací údaje.
        /// Slouží pro webservisu, která je v rámci Windows distribuována.
        /// </summary>
        public ICredentials Credentials
        {
            get { return this._credentials; }
            set
            {
                this._credentials = value;
                this._discardClient();
            }
        }
        /// <summary>
        /// Asynchronní <see cref="TimeSpan"/> pro aktuální klienta.
        /// A <see cref="TimeSpan.Zero"/> pro výchozí, síťové OS zadefinované TimeSpan.
        /// </summary>
        public TimeSpan Timeout
        {
            get { return this._timeout; }
            set
            {
                this._timeout = value;
                this._discardClient();
            }
        }

        /// <summary>
        /// Nastavení proxy serveru.
        /// </summary>
        public IWebProxy Proxy
        {
            get { return this._proxy; }
            set
            {
                this._proxy = value;
                this._discardClient();
            }
        }

        /// <summary>
        /// Preferované nastavení pro ConfigureAwait() pro jednotlivé funkce asynchronního proxy/klienta.
        /// Pokud je null, pak se ConfigureAwait() nevyvolává.
        /// Explicitně jde nastavit null anebo true/false.
        /// </summary>
        public bool? ConfigureAwait
        {
            get { return this._ConfigureAwait; }
            set
            {
                this._ConfigureAwait = value;
                this._discardClient();
            }
        }


        /// <summary>
        /// Releases only the shared client; a later call would build a new one.
        /// </summary>
        public virtual void Dispose()
        { this._discardClient(true); }
        #endregion
        #region _client

        private void _discardClient(bool dispose = false)
        {
            // The unlocked check skips the lock when nothing is cached. It is repeated inside the
            // lock because another thread may have cleared the client in between.
            if (this._client is null) return;
            lock (this._clientFactoryLck)
            {
                if (this._client is null) return;
                var client = this._client;
                // The fields are cleared, so a thread that gets the lock afterwards builds a fresh
                // client. A setter only drops the client: calls still running on it keep it, and
                // only Dispose releases it.
                this._handler = null;
                this._client = null;
                // here threads are waiting before calling _getOrCreateClient
                if (dispose)
                    client?.Dispose();
                // threads now will create new instance
            }
        }
        private HttpClient _getOrCreateClient()
        {
            // Fast path without locking. The second check inside the lock makes sure only one
            // client is built when several threads race here.
            if (this._client is HttpClient client) return client;
            lock (this._clientFactoryLck)
            {
                if (this._client is HttpClient existingClient) return existingClient;
                var (handler, newClient) = this._CreateClient();
                this._handler = handler;
                this._client = newClient;
                return newClient;
            }
        }
        private (HttpClientHandler handler, HttpClient client) _CreateClient()
        {
            var handler = new HttpClientHandler();
            // Explicit credentials turn off the process identity's default credentials; with none
            // given, the default credentials are sent.
            if (this._credentials != null)
            {
                handler.UseDefaultCredentials = false;
                handler.Credentials = this._credentials;
            }
            else
                handler.UseDefaultCredentials = true;
            // Each handler has its own cookie container, so server cookies live only as long as
            // this client and are lost whenever it is discarded.
            handler.CookieContainer = new System.Net.CookieContainer();
            handler.UseCookies = true;

            handler.AutomaticDecompression = DecompressionMethods.Deflate | DecompressionMethods.GZip;

            handler.ClientCertificateOptions = ClientCertificateOption.Automatic;
            handler.Proxy = this._proxy;

            var client = new HttpClient(handler)
            {
                BaseAddress = this._url
            };

            // Only a positive timeout overrides the HttpClient default; TimeSpan.Zero keeps it.
            if (this._timeout > TimeSpan.Zero)
            {
                client.Timeout = this._timeout;
            }
            return (handler, client);
        }

        #endregion
        #region _Proxy

        /// <summary>
        /// Lock for client factory creation
        /// </summary>
        private readonly object _clientFactoryLck = new object();

        /// <summary>
        /// Vyvolá dodanou WebMetoud s daným jménem s dodanými parametry. Vrací <see cref="SoapEnvelope"/>, který se dá číst odkazem <see cref="SoapEnvelope.Body"/>.
        /// Pro Asynchronní použití proxy.
        /// </summary>
        /// <param name="actionName">Jmeno soap akce v tomto namespace, name atribut wsdl:action v ner. wsdl:input</param>
        /// <param name="body">ke zpracování</param>
        protected async Task<SoapEnvelope> InvokeAsync(XNamespace targetNamespace, string actionName, XElement header, XElement body, string authorization = null, CancellationToken cancellationToken = default)
        {
            // Cancellation is checked before any XML is built or any connection is opened.
            cancellationToken.ThrowIfCancellationRequested();
            // Declares the soapenv prefix on the root so that Header and Body serialize with it.
            XElement requestEnvelope = new XElement(SoapScheme + "Envelope", new XAttribute(XNamespace.Xmlns + "soapenv", SoapScheme.NamespaceName));

            // The header is optional; a null header leaves out the Header element entirely.
            if (header != null)
            {
                XElement headerEnvelope = new XElement(SoapScheme + "Header", header);
                requestEnvelope.Add(headerEnvelope);
            }

            XElement bodyEnvelope = new XElement(SoapScheme + "Body", body);
            requestEnvelope.Add(bodyEnvelope);

            StringContent requestContent = new StringContent(requestEnvelope.ToString(), Encoding.UTF8, "application/soap+xml");
            // The namespace and the action name are joined with no separator, so the namespace
            // must end with its own separator, e.g. a trailing "/".
            requestContent.Headers.Add("SOAPAction", targetNamespace.NamespaceName + actionName);

            HttpResponseMessage responseMessage;
            // Only LogOn or LogOnTOTP with a non-blank authorization takes this path, matched
            // case-insensitively. The Authorization header is set on a one-off client and never on
            // the shared one used by other calls.
            if (("LogOn".Equals(actionName, StringComparison.OrdinalIgnoreCase) || "LogOnTOTP".Equals(actionName, StringComparison.OrdinalIgnoreCase)) && !string.IsNullOrWhiteSpace(authorization))
            {
                // This for 'LogOn' and 'LogOnTOTP' can be done asynchronously, only for one call:
                var oneOffClient = this._CreateClient();
                try
                {
                    // The token must split into exactly two parts on spaces: "Bearer abc" gives
                    // ("Bearer", "abc"). Repeated spaces collapse, and three parts throw
                    // ArgumentException.
                    var auth = authorization.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                    if (auth.Length != 2)
                        throw new ArgumentException("Bad format of authorization token. Expected format: '<token_type> <token_value>', e.g.: 'Bearer 4d454df54fv4dfv...'", nameof(authorization));

                    oneOffClient.client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(auth[0], auth[1]);
                    if (this._ConfigureAwait.HasValue)
                        responseMessage = await oneOffClient.client.PostAsync(string.Empty, requestContent, cancellationToken).ConfigureAwait(this._ConfigureAwait.Value);
                    else
                        responseMessage = await oneOffClient.client.PostAsync(string.Empty, requestContent, cancellationToken);
                    oneOffClient.client.DefaultRequestHeaders.Authorization = null;
                }
                finally
                {
                    // The one-off client and handler are disposed on every path, including the
                    // format error above.
                    oneOffClient.client?.Dispose();
                    oneOffClient.handler?.Dispose();
                }
            }
            else
            {
                var httpClient = this._getOrCreateClient();
                if (this._ConfigureAwait.HasValue)
                    responseMessage = await httpClient.PostAsync(string.Empty, requestContent, cancellationToken).ConfigureAwait(this._ConfigureAwait.Value);
                else
                    responseMessage = await httpClient.PostAsync(string.Empty, requestContent, cancellationToken);
            }

            // A 2xx status can still carry a SOAP Fault; it is raised as HttpRequestException with
            // the fault XML as its message.
            if (responseMessage.IsSuccessStatusCode)
            {
                string responseContent = await responseMessage.Content.ReadAsStringAsync();
                var responseEnvelope = new SoapEnvelope(responseContent);
                var faultResponse = responseEnvelope.Fault;
                if (faultResponse != null)
                {
                    throw new HttpRequestException(faultResponse.ToString());
                }
                return responseEnvelope;
            }
            else
            {
                string responseContent;
                if (this._ConfigureAwait.HasValue)
                    responseContent = await responseMessage.Content.ReadAsStringAsync()
                        .ConfigureAwait(this._ConfigureAwait.Value);
                else
                    responseContent = await responseMessage.Content.ReadAsStringAsync();
                // On a non-success status the body text is read first, so that the exception
                // message carries both the status code and the server's response.
                throw new WebException($"HTTP:{responseMessage.StatusCode}, {responseContent}");
            }
        }

        #endregion
    }
}
