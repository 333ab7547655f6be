using System.Xml;

namespace Velmetia.WS.ServiceGate
{
    /// <summary>
    /// Obsahuje informace o HTTP request Web Api volání. Nejen informace z WEB API.
    /// </summary>
    public sealed class HttpRequestInfo
    {
        #region Constants

        internal const string ClassElementName = "HTTPREQUESTINFO";

        #endregion

        #region Properties
        /// <summary>
        /// The HTTP request scheme. The protocol to use for HTTP request processing. Must match the URI.
        /// </summary>
        public string Scheme { get; set; }

        /// <summary>
        /// The HTTP request Host. Typically message "domain:port". Must match the URI.
        /// </summary>
        public string Host { get; set; }

        /// <summary>
        /// The HTTP request method.
        /// </summary>
        public string Method { get; set; }

        /// <summary>
        /// The WEB API request path.
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// The WEB API request queryString.
        /// </summary>
        public string QueryString { get; set; }
        #endregion

        #region Serialization

        /// <summary>
        /// Konstruktor.
        /// </summary>
        public HttpRequestInfo()
        {
        }

        /// <summary>
        /// Konstruktor per deserializaci.
        /// </summary>
        internal HttpRequestInfo(XmlReader reader)
        {
            // All values are stored as attributes; this element is expected to have no child
            // elements.
            this.Scheme = XmlGateConvert.ToString(reader.GetAttribute("Scheme"));
            this.Host = XmlGateConvert.ToString(reader.GetAttribute("Host"));
            this.Method = XmlGateConvert.ToString(reader.GetAttribute("Method"));
            this.Path = XmlGateConvert.ToString(reader.GetAttribute("Path"));
            this.QueryString = XmlGateConvert.ToString(reader.GetAttribute("QueryString"));

            // The loop accepts no child names, so any child element makes deserialization throw;
            // it only exists to consume the element body consistently.
            if (XmlReadingSupport.MoveToFirstChildElement(reader))
            {
                int baseDepth = reader.Depth;
                while (reader.Depth == baseDepth)
                {
                    switch (reader.Name)
                    {
                        default:
                            ThrowHelper.UnexpectedElement(reader, ClassElementName);
                            break;
                    }
                }
                // Consumes the end tag so the parent's depth loop sees the next sibling.
                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// Zapíše self do <paramref name="writer"/>.
        /// </summary>
        public void Write(XmlWriter writer)
        {
            // Attributes are written for every property, including empty ones, so a round trip
            // keeps the same attribute set.
            writer.WriteStartElement(ClassElementName);

            writer.WriteAttributeString("Scheme", XmlGateConvert.ToString(Scheme));
            writer.WriteAttributeString("Host", XmlGateConvert.ToString(Host));
            writer.WriteAttributeString("Method", XmlGateConvert.ToString(Method));
            writer.WriteAttributeString("Path", XmlGateConvert.ToString(Path));
            writer.WriteAttributeString("QueryString", XmlGateConvert.ToString(QueryString));

            writer.WriteEndElement();
        }
        #endregion
    }
}
