using System;
using System.Xml;

namespace Velmetia.WS.ServiceGate
{
    /// <summary>
    /// Hlavní třída informací pro <see cref="Microsoft.AspNetCore.Http.HttpContext"/>.
    /// </summary>
    public sealed class HttpContextInfo
    {
        #region Constants
        /// <summary>
        /// Header read by SetHttpContext; when present the caller is recorded as WebApi and the
        /// header value becomes ClientPlatformVersion.
        /// </summary>
        internal static readonly string WebApiVersionHeaderName = "ALTEVO-WebAPI-Version";
        internal static readonly string CorrelationIdHeaderName = "CorrelationId";

        /// <summary>
        /// Element name checked against reader.Name by the parent's deserializer, so renaming it
        /// breaks reading of previously written messages.
        /// </summary>
        internal const string ClassElementName = "HTTPCONTEXTINFO";

        #endregion

        #region Properties
        /// <summary>
        /// Identifikace request přijatého z Web API. Identifikátor request převzatý z WEB API.
        /// Otisk, se kterým se dá vyhledávat v logovacích záznamech.
        /// </summary>
        public string TraceIdentifier { get; set; }
        /// <summary>
        /// Identifikace korelace. Identifikátor předaný ze strany volajícího objektu.
        /// Otisk, se kterým se dá vyhledávat v logovacích záznamech.
        /// </summary>
        public string CorrelationId { get; set; }

        /// <summary>
        /// Platforma informace o volajícím. Obsahuje informace o verzi a/nebo druhu WEB API volajícího.
        /// </summary>
        public CallerPlatformKind ClientPlatformKind { get; set; }

        /// <summary>
        /// Platforma informace o volajícím. Obsahuje informace o verzi a/nebo druhu WEB API volajícího.
        /// </summary>
        public string ClientPlatformVersion { get; set; }

        /// <summary>
        /// Obsahuje informace o request WEB API volání.
        /// </summary>
        public HttpRequestInfo HttpRequestInfo { get; set; }
        #endregion

        #region Serialization
        /// <summary>
        /// Konstruktor.
        /// </summary>
        public HttpContextInfo()
        {
        }
        /// <summary>
        /// Konstruktor per deserializaci.
        /// </summary>
        internal HttpContextInfo(XmlReader reader)
        {
            this.TraceIdentifier = XmlGateConvert.ToString(reader.GetAttribute("TraceIdentifier"));
            this.CorrelationId = XmlGateConvert.ToString(reader.GetAttribute("CorrelationId"));

            // Missing, blank or unknown kinds fall back to Other instead of failing, so a newer
            // writer with extra enum members can still be read.
            var platformKindText = XmlGateConvert.ToString(reader.GetAttribute("ClientPlatformKind"));
            this.ClientPlatformKind = string.IsNullOrWhiteSpace(platformKindText) || !Enum.TryParse<CallerPlatformKind>(platformKindText, out var platformKind) ? CallerPlatformKind.Other : platformKind;
            // The "0.0.0" default applies only when the attribute is absent; an empty attribute is
            // passed on as written.
            this.ClientPlatformVersion = XmlGateConvert.ToString(reader.GetAttribute("ClientPlatformVersion") ?? "0.0.0");

            // Child loop runs only while the reader stays at the first child's depth; each child
            // constructor must leave the reader on the next sibling or on the parent's end tag, or
            // the loop never ends.
            if (XmlReadingSupport.MoveToFirstChildElement(reader))
            {
                int baseDepth = reader.Depth;
                while (reader.Depth == baseDepth)
                {
                    switch (reader.Name)
                    {
                        case HttpRequestInfo.ClassElementName:
                            this.HttpRequestInfo = new HttpRequestInfo(reader);
                            break;
                        default:
                            // HTTPREQUESTINFO is the only child element accepted here; anything
                            // else throws.
                            ThrowHelper.UnexpectedElement(reader, HttpRequestInfo.ClassElementName);
                            break;
                    }
                }
                // Consumes the closing HTTPCONTEXTINFO tag so the caller continues at the next
                // sibling.
                reader.ReadEndElement();
            }
        }
        /// <summary>
        /// Zapíše self do <paramref name="writer"/>.
        /// </summary>
        public void Write(XmlWriter writer)
        {
            writer.WriteStartElement(ClassElementName);
            writer.WriteAttributeString("TraceIdentifier", XmlGateConvert.ToString(this.TraceIdentifier));
            writer.WriteAttributeString("CorrelationId", XmlGateConvert.ToString(this.CorrelationId));
            // Enum is stored by name, matching the Enum.TryParse in the reading constructor;
            // renaming members changes what older readers accept.
            writer.WriteAttributeString("ClientPlatformKind", XmlGateConvert.ToString(this.ClientPlatformKind.ToString()));
            writer.WriteAttributeString("ClientPlatformVersion", XmlGateConvert.ToString(this.ClientPlatformVersion));
            // The child element is optional and is written only when request details were
            // captured.
            if (this.HttpRequestInfo != null)
                this.HttpRequestInfo.Write(writer);
            writer.WriteEndElement();
        }
        #endregion

        #region Enumerations

        /// <summary>
        /// The platform type where the caller processing is running. WEB API version, or Windows shell.
        /// </summary>
        public enum CallerPlatformKind
        {
            /// <summary>
            /// Other technology... Default technology, but no real technology.
            /// </summary>
            Other = 0,
            /// <summary>
            /// The WEB API core.
            /// </summary>
            WebApi,
            /// <summary>
            /// The WEB Client, UI.
            /// </summary>
            WebClient,
            /// <summary>
            /// Ava DataAgent UI.
            /// </summary>
            AvaDataAgent,
        }
        #endregion
    }
}
