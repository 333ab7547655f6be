using System;
using System.Xml;
using System.Linq;

namespace Velmetia.WS.ServiceGate
{
    /// <summary>
    /// An instance of this type will be returned by the <see cref="ServiceGateProcessor.ProcessRequest"/> method
    /// when the request processing encounters fatal errors.
    /// </summary>    
    public sealed class RequestProcessingError
    {
        #region Public members

        /// <summary>
        /// The error message. An empty string if no message is available.
        /// </summary>
        public string Message
        {
            // Characters that XmlConvert.IsXmlChar rejects are stripped on every read, so the
            // value returned can be shorter than the one stored. A null stored value comes back as
            // null.
            get { return _RemoveInvalidXmlChars(_Message); }
            set { _Message = value; }
        }

        /// <summary>
        /// The stack trace of the error, including the inner exceptions stack traces. When the error
        /// has been caused by an ALTEVO UI exception, It may contain the stack trace of the exceptions thrown
        /// when attempting to use the Web Services within the CTF client in an Web Application Server (WAS).
        /// An empty string if no stack trace is available.
        /// </summary>
        public string StackTrace
        {
            // The stack trace is filtered the same way as the message, so the TEXT element that
            // Write emits stays legal XML.
            get { return _RemoveInvalidXmlChars(_StackTrace); }
            set { _StackTrace = value; }
        }

        /// <summary>
        /// The error severity.
        /// </summary>
        public ErrorLevel Level
        {
            get { return _Level; }
            set { _Level = value; }
        }

        /// <summary>
        /// The time in wich the error ocurred - DateTime.MinValue if unavailable.
        /// </summary>
        public DateTime When
        {
            get { return _When; }
            set { _When = value; }
        }

        #endregion

        #region Internal and private members

        internal const string ClassElementName = "DETAIL";

        private string _Message = default(string);
        private string _StackTrace = default(string);
        private ErrorLevel _Level = default(ErrorLevel);
        private DateTime _When = default(DateTime);

        private string _RemoveInvalidXmlChars(string text)
        {
            return Strings.RemoveInvalidXmlChars(text);
        }
        #endregion

        #region Constructors

        // public parameterless - to make xml serializer happy

        /// <summary>
        /// Initializes a new instance of the <see cref="RequestProcessingError"/> class.
        /// </summary>
        public RequestProcessingError()
        {
        }
#pragma warning restore CS1591

        /// <summary>
        /// Reads a DETAIL element. A child element other than TEXT goes to the method callback;
        /// when no callback is given, any such element throws. The reader ends after the element's
        /// closing tag.
        /// </summary>
        internal RequestProcessingError(XmlReader reader, EventHandler<NonTextElementReadEventArgs> method)
        {
            Level = XmlGateConvert.ToErrorLevel(reader.GetAttribute("LEVEL"));

            string attributeValue = reader.GetAttribute("errorMessage");
            if (string.IsNullOrEmpty(attributeValue))
                Message = string.Empty;
            else
                this.Message = attributeValue;

            attributeValue = reader.GetAttribute("WHEN");
            if (string.IsNullOrEmpty(attributeValue))
            {
                this.When = DateTime.MinValue;
            }
            else
            {
                // A WHEN value wrapped in single quotes has its first and last characters removed
                // before conversion. For example, 'x' becomes x.
                if (attributeValue.StartsWith("'"))
                {
                    attributeValue = attributeValue.Substring(1, attributeValue.Length - 2);
                }
                this.When = XmlGateConvert.ToDateTime(attributeValue);
            }
            if (XmlReadingSupport.MoveToFirstChildElement(reader))
            {
                int depth = reader.Depth;

                // Each branch has to advance the reader past the current element:
                // ReadElementContentAsString does so for TEXT. A callback that leaves the reader
                // where it is keeps this loop running on the same element.
                while (reader.Depth == depth) // iterar sobre los elementos
                {
                    if (reader.Name == "TEXT")
                    {
                        string text = reader.ReadElementContentAsString();
                        if (string.IsNullOrEmpty(text))
                            StackTrace = string.Empty;
                        else
                            this.StackTrace = text;
                    }
                    else
                    {
                        if (method == null) throw new ServiceGateException(string.Format("Unexpected element '{0}' unhandled.", reader.Name));
                        method(this, new NonTextElementReadEventArgs(reader));
                    }
                }

                reader.ReadEndElement();
            }
        }

        #endregion Constructors

        internal void Write(XmlWriter writer)
        {
            // The default ErrorLevel counts as "not set", so an error must be given a real level
            // before it can be serialized.
            if (Level == default(ErrorLevel))
                throw new InvalidOperationException("Error.Level not initialized.");

            writer.WriteAttributeString("LEVEL", XmlGateConvert.FromErrorLevel(Level));

            if (!string.IsNullOrEmpty(Message)) writer.WriteAttributeString("errorMessage", Message);

            // DateTime.MinValue marks "no time", matching what the reading constructor stores when
            // WHEN is missing, so the attribute is left out.
            if (When != DateTime.MinValue) writer.WriteAttributeString("WHEN", XmlGateConvert.ToString(When));

            if (!string.IsNullOrEmpty(StackTrace)) writer.WriteElementString("TEXT", StackTrace);
        }

        /// <summary>
        /// The text representation of the error: <see cref="StackTrace"/> or <see cref="Message"/>.
        /// </summary>
        /// <returns>The text.</returns>
        public override string ToString()
        {
            // el mensaje recibido por la webapp es el stack trace
            if (!string.IsNullOrEmpty(StackTrace)) return StackTrace;
            else return Message;
        }
    }
}
