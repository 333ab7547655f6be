using System.Xml;
using System.Xml.Xsl;

namespace Velmetia.WS.ServiceGate
{
    /// <summary>
    /// Abstract class representing a message.
    /// </summary>
    public abstract class SimpleResponse : ServiceGateResponse
    {
        /// <summary>
        /// Creates a new instance.
        /// </summary>
        public SimpleResponse()
        {
        }

        #region Serialization
        /// <summary>
        /// Restore all additional message's properties.
        /// </summary>
        internal override void ReadMessageContent(XmlReader reader)
        {
            // Successful simple responses carry no body content; only failures carry a DETAIL
            // error.
            if (State == ResponseState.Failure)
                ReadFailureMessage(reader);
        }

        /// <summary>
        /// Add all additional properties required by ServiceGate message schema.
        /// </summary>
        /// <param name="writer">writer</param>
        internal override void WriteMessageContent(XmlWriter writer)
        {
            if (State == ResponseState.Failure)
                WriteError(writer);
        }
        #endregion
    }
}
