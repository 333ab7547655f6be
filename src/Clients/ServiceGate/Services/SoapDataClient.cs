using System;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace Velmetia.Clients.ServiceGate.Services
{
    /// <summary>
    /// Testovací klient
    /// </summary>
    internal sealed class SoapDataClient : SoapClientBase, IDataProxy
    {
        /// <summary>
        /// Element names and the SOAPAction prefix are both built from this namespace.
        /// </summary>
        private XNamespace targetNamespace = "http://elrolia.cz/webservices/";
        /// <summary>
        /// Vrací data informačního zdroje které byly dříve zadeklarovány v administraci v sekci Web služby
        /// </summary>
        /// <param name="myCode">Kód informačního zdroje sekce Webové služby</param>
        /// <param name="myValue">Nepovinný parametr. Hodnoty pro informační zdroj který má parametry.</param>
        /// <param name="cancellationToken">Volitelný token pro předčasné zrušení tasku.</param>
        public async Task<string> GetInfoAsync(string myCode, string myValue, CancellationToken cancellationToken = default)
        {
            XElement body = new XElement(this.targetNamespace + "GetInfo");
            body.Add(new XElement(this.targetNamespace + "myCode", myCode));
            // myValue is optional; null is sent as an empty string, so the element is always
            // present.
            body.Add(new XElement(this.targetNamespace + "myValue", myValue ?? String.Empty));

            SoapEnvelope envelope;
            if (this.ConfigureAwait.HasValue)
                envelope = await this.InvokeAsync(this.targetNamespace, "GetInfo", null, body, null, cancellationToken).ConfigureAwait(this.ConfigureAwait.Value);
            else
                envelope = await this.InvokeAsync(this.targetNamespace, "GetInfo", null, body, null, cancellationToken);
            // Throws NullReferenceException when the response lacks GetInfoResponse or
            // GetInfoResult; an empty result element returns "".
            return envelope.Body.Element(this.targetNamespace + "GetInfoResponse").Element(this.targetNamespace + "GetInfoResult").Value;
        }

    }
}
