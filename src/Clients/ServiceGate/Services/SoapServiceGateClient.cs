using System;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace Velmetia.Clients.ServiceGate.Services
{
    /// <summary>
    /// ServiceGate-klient
    /// </summary>
    internal sealed class SoapServiceGateClient : SoapClientBase, IServiceGateProxy
    {
        /// <summary>
        /// Wrapper and parameter element names, and the SOAPAction prefix, all come from this
        /// namespace.
        /// </summary>
        private XNamespace targetNamespace = "http://elrolia.cz/webservices/";
        /// <summary>
        /// Provede prodloužení živosti dané session - používáno proto, aby došlo k prodloužení session v situacích,
        /// kdy ServiceGate nebude prodlužován požadavky své živosti na Core.
        /// </summary>
        /// <param name="sessionToken">Token session</param>
        /// <param name="cancellationToken">Volitelný token pro předčasné zrušení tasku.</param>
        public async Task<string> KeepAliveAsync(string sessionToken, CancellationToken cancellationToken = default)
        {
            // Each call wraps its parameters in an element named after the action, with one child
            // per parameter named as the server expects.
            XElement body = new XElement(this.targetNamespace + "KeepAlive");
            body.Add(new XElement(this.targetNamespace + "sessionToken", sessionToken));

            SoapEnvelope envelope;
            if (this.ConfigureAwait.HasValue)
                envelope = await this.InvokeAsync(this.targetNamespace, "KeepAlive", null, body, null, cancellationToken).ConfigureAwait(this.ConfigureAwait.Value);
            else
                envelope = await this.InvokeAsync(this.targetNamespace, "KeepAlive", null, body, null, cancellationToken);
            // The result is read from ActionResponse/ActionResult. A missing element throws
            // NullReferenceException; an empty one returns "".
            return envelope.Body.Element(this.targetNamespace + "KeepAliveResponse").Element(this.targetNamespace + "KeepAliveResult").Value;
        }
        /// <summary>
        /// Provede odhlášení session, která nemusí běžet. Používá se také pro smazání nepoužívaných session apod.
        /// </summary>
        /// <param name="sessionToken">Token session</param>
        /// <param name="cancellationToken">Volitelný token pro předčasné zrušení tasku.</param>
        public async Task<string> LogOffAsync(string sessionToken, CancellationToken cancellationToken = default)
        {
            // Logging off a session that is no longer running still goes through this call, so the
            // server decides how to answer.
            XElement body = new XElement(this.targetNamespace + "LogOff");
            body.Add(new XElement(this.targetNamespace + "sessionToken", sessionToken));

            SoapEnvelope envelope;
            if (this.ConfigureAwait.HasValue)
                envelope = await this.InvokeAsync(this.targetNamespace, "LogOff", null, body, null, cancellationToken).ConfigureAwait(this.ConfigureAwait.Value);
            else
                envelope = await this.InvokeAsync(this.targetNamespace, "LogOff", null, body, null, cancellationToken);
            return envelope.Body.Element(this.targetNamespace + "LogOffResponse").Element(this.targetNamespace + "LogOffResult").Value;
        }
        /// <summary>
        /// Provede přihlášení uživatele zadaného <paramref name="profile" />, <paramref name="username" /> a <paramref name="password" />.
        /// </summary>
        /// <param name="profile">Profil, do kterého je uživatel nasazen pro přihlášení do systému.</param>
        /// <param name="username">Jméno uživatele</param>
        /// <param name="password">Heslo</param>
        /// <param name="language">Požadovaný jazyk pro uživatelské komunikaci v daném session</param>
        /// <param name="options">Různé nám zatím jinak nepojmenované informace. Obecně (nikde nespecifikované) Base64 řetězce.</param>
        /// <param name="authorization">Autorizační token pro použití webové služby LogOn.</param>
        /// <param name="cancellationToken">Volitelný token pro předčasné zrušení tasku.</param>
        public async Task<string> LogOnAsync(string profile, string username, string password, string language, string options, string authorization = null, CancellationToken cancellationToken = default)
        {
            XElement body = new XElement(this.targetNamespace + "LogOn");
            body.Add(new XElement(this.targetNamespace + "profile", profile));
            body.Add(new XElement(this.targetNamespace + "username", username));
            body.Add(new XElement(this.targetNamespace + "password", password));
            // Language falls back to "CZ" only when null; an empty string is sent as it is.
            body.Add(new XElement(this.targetNamespace + "language", language ?? "CZ"));
            // Null options still produce an empty options element.
            body.Add(new XElement(this.targetNamespace + "options", options));

            SoapEnvelope envelope;
            if (this.ConfigureAwait.HasValue)
                envelope = await this.InvokeAsync(this.targetNamespace, "LogOn", null, body, authorization, cancellationToken).ConfigureAwait(this.ConfigureAwait.Value);
            else
                envelope = await this.InvokeAsync(this.targetNamespace, "LogOn", null, body, authorization, cancellationToken);
            return envelope.Body.Element(this.targetNamespace + "LogOnResponse").Element(this.targetNamespace + "LogOnResult").Value;
        }

        /// <summary>
        /// Vstupní stránka pro ServiceGate.
        /// </summary>
        /// <param name="sessionToken">Token pro otevřené uživatelské session, dodaný metodou LogOn.</param>
        /// <param name="inputXml">Vstupní message pro zpracování.</param>
        /// <param name="cancellationToken">Volitelný token pro předčasné zrušení tasku.</param>
        public async Task<string> ProcessXmlAsync(string sessionToken, string inputXml, CancellationToken cancellationToken = default)
        {
            XElement body = new XElement(this.targetNamespace + "ProcessXml");
            body.Add(new XElement(this.targetNamespace + "sessionToken", sessionToken));
            body.Add(new XElement(this.targetNamespace + "inputXml", inputXml));

            SoapEnvelope envelope;
            if (this.ConfigureAwait.HasValue)
                envelope = await this.InvokeAsync(this.targetNamespace, "ProcessXml", null, body, null, cancellationToken).ConfigureAwait(this.ConfigureAwait.Value);
            else
                envelope = await this.InvokeAsync(this.targetNamespace, "ProcessXml", null, body, null, cancellationToken);
            return envelope.Body.Element(this.targetNamespace + "ProcessXmlResponse").Element(this.targetNamespace + "ProcessXmlResult").Value;
        }

        /// <summary>
        /// Provede přihlášení uživatele zadaného <paramref name="profile" />, <paramref name="username" /> a <paramref name="password" /> s jednorázovým kódem TOTP.
        /// </summary>
        /// <param name="profile">Profil, do kterého je uživatel nasazen pro přihlášení do systému.</param>
        /// <param name="username">Jméno uživatele</param>
        /// <param name="password">Heslo</param>
        /// <param name="tOTPCode">Jednorazový kód autorizace TOTP</param>
        /// <param name="language">Požadovaný jazyk pro uživatelské komunikaci v daném session</param>
        /// <param name="options">Různé nám zatím jinak nepojmenované informace. Obecně (nikde nespecifikované) Base64 řetězce.</param>
        /// <param name="authorization">Autorizační token pro použití webové služby LogOn.</param>
        /// <param name="cancellationToken">Volitelný token pro předčasné zrušení tasku.</param>
        public async Task<string> LogOnTOTPAsync(string profile, string username, string password, string tOTPCode, string language, string options, string authorization = null, CancellationToken cancellationToken = default)
        {
            XElement body = new XElement(this.targetNamespace + "LogOnTOTP");
            body.Add(new XElement(this.targetNamespace + "profile", profile));
            body.Add(new XElement(this.targetNamespace + "username", username));
            body.Add(new XElement(this.targetNamespace + "password", password));
            // The TOTP code is placed between password and language; otherwise the body has the
            // same children as LogOn.
            body.Add(new XElement(this.targetNamespace + "tOTPCode", tOTPCode));
            body.Add(new XElement(this.targetNamespace + "language", language ?? "CZ"));
            body.Add(new XElement(this.targetNamespace + "options", options));

            SoapEnvelope envelope;
            if (this.ConfigureAwait.HasValue)
                envelope = await this.InvokeAsync(this.targetNamespace, "LogOnTOTP", null, body, authorization, cancellationToken).ConfigureAwait(this.ConfigureAwait.Value);
            else
                envelope = await this.InvokeAsync(this.targetNamespace, "LogOnTOTP", null, body, authorization, cancellationToken);
            return envelope.Body.Element(this.targetNamespace + "LogOnTOTPResponse").Element(this.targetNamespace + "LogOnTOTPResult").Value;
        }

    }
}
