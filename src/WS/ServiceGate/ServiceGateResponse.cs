using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Xsl;

namespace Velmetia.WS.ServiceGate
{
    /// <summary>
    /// Abstract class representing a response.
    /// Typed classes are derived from this class and they
    /// represent the response of a corresponding request.
    /// </summary>
    public abstract class ServiceGateResponse : ServiceGateMessage
    {
        #region Instance base
        private RequestProcessingError _Error = null;
        private DateTime _ServerStart = DateTime.MinValue;
        private DateTime _ServerStop = DateTime.MinValue;
        /// <summary>
        /// Defaults to Failure, so a response that is never explicitly marked stays a failure;
        /// CreateResponseInstance sets Success.
        /// </summary>
        private ResponseState _State = ResponseState.Failure;
        private int _DatabaseId = 0;
        private ResponseTransformResult _TransformResult = null;

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        public ServiceGateResponse()
        {
        }

        #region Error writing
        /// <summary>
        /// Writes an error.
        /// </summary>
        /// <param name="writer">writer</param>
        /// <param name="writeDetailElement">true...write the DETAIL element</param>
        /// <returns></returns>
        protected void WriteError(XmlWriter writer, bool writeDetailElement)
        {
            // Without an Error nothing is written, even in the Failure state; with one, the state
            // must be Failure or this throws.
            if (Error == null) return;

            if (State != ResponseState.Failure)
                throw new ServiceGateException("ResponseState.Failure expected.");

            if (writeDetailElement)
                writer.WriteStartElement("DETAIL");

            Error.Write(writer);

            if (writeDetailElement)
                writer.WriteEndElement();
        }
        /// <summary>
        /// Writes an error.
        /// </summary>
        /// <param name="writer">writer</param>
        protected void WriteError(XmlWriter writer)
        {
            WriteError(writer, true);
        }
        #endregion
        /// <summary>
        /// Builds output string.
        /// When there are transformation results available the transformation results
        /// are returned, otherwise a raw response message is returned.
        /// </summary>
        /// <returns>string built</returns>
        public override string BuildOutput()
        {
            // A transform result, when present, replaces the raw message in output and in SaveAs.
            if (TransformResult != null)
            {
                return TransformResult.BuildString();
            }
            else
            {
                return RawXml;
            }
        }
        #endregion

        #region Public properties
        /// <summary>
        /// Error. Contains all required error information
        /// when the response's state is ResopnseState.Failure.
        /// Error is null when the State is not ResponseState.Failure.
        /// </summary>
        public RequestProcessingError Error
        {
            get { return _Error;  } 
            set { _Error = value; }
        }
        /// <summary>
        /// Time the response work was executed.
        /// </summary>
        public DateTime ServerStart
        {
            get { return _ServerStart; }
            set { _ServerStart = value; }
        }
        /// <summary>
        /// Time the work was finished.
        /// </summary>
        public DateTime ServerStop
        {
            get { return _ServerStop; }
            set { _ServerStop = value; }
        }
        /// <summary>
        /// Duration of the processing on the server.
        /// </summary>
        public TimeSpan ServerDuration
        {
            // Both times default to MinValue, so an unset pair gives zero; a Stop earlier than
            // Start gives a negative span.
            get { return new TimeSpan(ServerStop.Ticks - ServerStart.Ticks); }
        }
        #endregion

        #region Serialization
        /// <summary>
        /// Add additional root attributes required by ServiceGate message schema.
        /// </summary>
        /// <param name="writer">writer</param>
        internal override void WriteRootAttributes(XmlWriter writer)
        {
            writer.WriteAttributeString("STATE", XmlGateConvert.FromResponseState(State));
            writer.WriteAttributeString("START", XmlGateConvert.ToString(ServerStart));
            writer.WriteAttributeString("STOP", XmlGateConvert.ToString(ServerStop));
            writer.WriteAttributeString("DATABASENUMBER", XmlGateConvert.ToString(DatabaseId));
            if (!string.IsNullOrEmpty(TransformReference))
                writer.WriteAttributeString("TRANSFORMATION", TransformReference);
        }
        /// <summary>
        /// Restore all additional root attributes required by ServiceGate message schema.
        /// </summary>
        internal override void ReadRootAttributes(XmlReader reader)
        {
            // A root without attributes keeps the default Failure state and zero times.
            if (reader.AttributeCount == 0) return;

            State = XmlGateConvert.ToResponseState(reader.GetAttribute("STATE"), ResponseState.Failure);
            ServerStart = XmlGateConvert.ToDateTime(reader.GetAttribute("START"), DateTime.MinValue);
            ServerStop = XmlGateConvert.ToDateTime(reader.GetAttribute("STOP"), DateTime.MinValue);
            // No default is passed here, unlike the other reads; behaviour on a missing attribute
            // is determined by XmlGateConvert.ToInt32.
            DatabaseId = XmlGateConvert.ToInt32(reader.GetAttribute("DATABASENUMBER"));
            TransformReference = reader.GetAttribute("TRANSFORMATION");
        }
        /// <summary>
        /// Handles any element contained in failure message and deserializes it.
        /// </summary>
        /// <param name="reader"></param>
        protected void ReadDetailElementWithError(XmlReader reader)
        {
            ReadDetailElement(reader, null);
        }
        /// <summary>
        /// Handles all elements contained in Detail element and deserializes it.
        /// </summary>
        /// <param name="reader">XML reader</param>
        /// <param name="method">delegate to evaluates possible to read. Can be null.</param>
        internal void ReadDetailElement(XmlReader reader, EventHandler<NonTextElementReadEventArgs> method)
        {
            XmlReadingSupport.CheckElement(reader, "DETAIL");
            // Failure DETAIL content becomes Error; otherwise each child goes to method, which
            // must advance the reader past its element.
            if (State == ResponseState.Failure)
            {
                Error = new RequestProcessingError(reader, method);
            }
            else
            {
                if (XmlReadingSupport.MoveToFirstChildElement(reader))
                {
                    int baseDepth = reader.Depth;
                    while (reader.Depth == baseDepth)
                    {
                        // method is invoked without a null check; a successful response with
                        // DETAIL children therefore requires a non-null delegate, which
                        // ReadDetailElementWithError does not supply.
                        method(this, new NonTextElementReadEventArgs(reader));
                    }
                    reader.ReadEndElement();
                }
            }
        }

        /// <summary>
        /// Zpracuje self, který je zdokumentován v <paramref name="reader"/>, pokud
        /// <see cref="State"/> je <see cref="ResponseState.Failure"/>.
        /// </summary>
        /// <param name="reader"><see cref="XmlReader"/> pro vstupní stream XML dokumentu</param>
        protected void ReadFailureMessage(XmlReader reader)
        {
            if (State != ResponseState.Failure)
                throw new InvalidOperationException("ResponseState.Failure expected.");
            
            // The reader must be at the root element (depth 0); elements other than DETAIL are
            // skipped.
            XmlReadingSupport.CheckDepth(reader, 0);
            if (XmlReadingSupport.MoveToFirstChildElement(reader))
            {
                int baseDepth = reader.Depth;
                while (reader.Depth == baseDepth)
                {
                    if(reader.Name == "DETAIL")
                        ReadDetailElementWithError(reader);
                    else
                        XmlReadingSupport.SkipCurrentElement(reader);
                }
                reader.ReadEndElement();
            }
        }
        /// <summary>
        /// Test if the root element name provided is correct.
        /// </summary>
        /// <param name="rootElementName"></param>
        internal override void CheckRootElementName(string rootElementName)
        {
            if (rootElementName != GetRootElementName())
            {
                throw new System.ApplicationException(
                  String.Format("Unexpected root element name '{0}'.",
                                rootElementName));
            }
        }
        #endregion

        #region Response status info
        /// <summary>
        /// Indicates success in processing the request.
        /// </summary>
        public ResponseState State
        {
            get { return _State; }
            set { _State = value; }
        }
        /// <summary>
        /// Database id reported by request handler.
        /// </summary>
        public int DatabaseId
        {
            get { return _DatabaseId; }
            set { _DatabaseId = value; }
        }
        /// <summary>
        /// Transformation result. May be null when no transformation was applied.
        /// </summary>
        public ResponseTransformResult TransformResult
        {
            get{ return _TransformResult; }
            set{ _TransformResult = value; }
        }
        #endregion

        #region Transformations
        /// <summary>
        /// Transforms the response using a compiled XSLT
        /// </summary>
        /// <param name="transform"></param>
        /// <param name="arguments"></param>
        /// <param name="usePreviousResultAsInput"></param>
        public void Transform(XslCompiledTransform transform, XsltArgumentList arguments, bool usePreviousResultAsInput)
        {
            MemoryStream transformInputStream;

            if (usePreviousResultAsInput && TransformResult != null)
            {
                // Copies the previous result so transforms can be chained; the earlier result is
                // replaced only after the copy is made.
                transformInputStream = new MemoryStream(TransformResult.ResultStream.ToArray());
            }
            else
            {
                // The message is serialized again as input; it must rewind to position 0 before
                // being read.
                transformInputStream = new MemoryStream();
                using (XmlWriter writer = XmlWriter.Create(transformInputStream))
                {
                    this.Write(writer);
                }
                transformInputStream.Seek(0, SeekOrigin.Begin);
            }

            // TransformResult is assigned before the transform runs, so if the transform throws,
            // the response keeps an empty or partial result.
            TransformResult = new ResponseTransformResult();
            _Transform(transform, arguments, transformInputStream, TransformResult);
        }
        /// <summary>
        /// Transformation operation executor.
        /// </summary>
        /// <param name="transform">transformation</param>
        /// <param name="arguments">arguments</param>
        /// <param name="inputStream">stream to read the input from</param>
        /// <param name="outputTransformResult">transformation result to write the output to</param>
        private void _Transform(XslCompiledTransform transform, XsltArgumentList arguments, Stream inputStream, ResponseTransformResult outputTransformResult)
        {
            XmlReader transformReader = XmlReader.Create(inputStream);
            transform.Transform(transformReader, arguments, outputTransformResult.ResultStream);

            // AutoDetect is recorded as Xml; Binary never comes from an XSLT transform.
            switch (transform.OutputSettings.OutputMethod)
            {
                case XmlOutputMethod.AutoDetect:
                    outputTransformResult.ResultType = TransformResultType.Xml;
                    break;
                case XmlOutputMethod.Xml:
                    outputTransformResult.ResultType = TransformResultType.Xml;
                    break;
                case XmlOutputMethod.Html:
                    outputTransformResult.ResultType = TransformResultType.Html;
                    break;
                case XmlOutputMethod.Text:
                    outputTransformResult.ResultType = TransformResultType.Text;
                    break;
            }
            // Stored so later writes keep the stylesheet's encoding and XML declaration choice.
            outputTransformResult.XslTransformWriterSettings = transform.OutputSettings;
        }
        /// <summary>
        /// Saves self to named file.
        /// </summary>
        /// <param name="file">file name</param>
        public override void SaveAs(string file)
        {
            if (TransformResult != null)
            {
                TransformResult.SaveAs(file);
            }
            else
            {
                using (FileStream s = new FileStream(file, FileMode.Create, FileAccess.Write))
                {
                    WriteMessageContentToStream(s, ServiceGateMessage.WriterSettingsForFileOutput);
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Result of the transformation.
    /// </summary>
    public class ResponseTransformResult 
    {
        /// <summary>
        /// Creates a new instance.
        /// </summary>
        public ResponseTransformResult(string result, TransformResultType resultType)
        {
            // Text results are stored as UTF-8 bytes with the stream positioned at 0.
            byte[] buf = System.Text.Encoding.UTF8.GetBytes(result);
            this.ResultStream = new MemoryStream(buf);
            this.ResultType = resultType;
        }
        /// <summary>
        /// Creates a new instance for binary result.
        /// </summary>
        public ResponseTransformResult(byte[] bytes)
        {
            this.ResultStream = new MemoryStream(bytes);
            this.ResultType = TransformResultType.Binary;
        }

        private MemoryStream _ResultStream = new MemoryStream();
        private TransformResultType _ResultType = TransformResultType.Xml;
        private XmlWriterSettings _XslTransformWriterSettings;
        private string _DefaultFileNameExtension;

        /// <summary>
        /// Gets the result stream.
        /// </summary>
        internal MemoryStream ResultStream{ get{ return _ResultStream;} set { _ResultStream = value; } }
        /// <summary>
        /// Gets the transformation result type.
        /// </summary>
        public TransformResultType ResultType { get { return _ResultType; } internal set { _ResultType = value; } }
        /// <summary>
        /// XML writer settings computed from input stylesheet
        /// </summary>
        internal XmlWriterSettings XslTransformWriterSettings { get { return _XslTransformWriterSettings; } set{ _XslTransformWriterSettings = value; } }
        /// <summary>
        /// Gets or sets the default file extension of the result.
        /// </summary>
        public string DefaultFileNameExtension { get { return _DefaultFileNameExtension; } set { _DefaultFileNameExtension = value; } }

        #region writer settings
        private XmlWriterSettings _CreateWriterSettingsForStringOutput()
        {
            XmlWriterSettings s = _CreateWriterSettings();
            s.Indent = false;
            return s;
        }
        private XmlWriterSettings _CreateWriterSettingsForFileOutput()
        {
            XmlWriterSettings s = _CreateWriterSettings();
            s.Indent = true;
            return s;
        }
        private XmlWriterSettings _CreateWriterSettings()
        {
            XmlWriterSettings s = new XmlWriterSettings();
            // Only encoding and the declaration flag are copied from the stylesheet; indentation
            // is chosen per output target.
            if (XslTransformWriterSettings != null)
            {
                s.Encoding = XslTransformWriterSettings.Encoding;
                s.OmitXmlDeclaration = XslTransformWriterSettings.OmitXmlDeclaration;
            }
            else
            {
                s.Encoding = System.Text.Encoding.UTF8;
                s.OmitXmlDeclaration = false;
            }
            return s;
        }
        #endregion

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="doc">XmlDocument to save with default writer settings</param>
        public ResponseTransformResult(XmlDocument doc)
        {
            this.ResultStream = new MemoryStream();
            // Disposing the writer flushes it and leaves the stream positioned at its end; readers
            // below rewind it before use.
            using (XmlWriter writer = XmlWriter.Create(this.ResultStream))
            {
                doc.WriteContentTo(writer);
            }
            this.ResultType = TransformResultType.Xml;
        }

        private void _CheckXmlResultType()
        {
            if (ResultType != TransformResultType.Xml)
            {
                throw new InvalidOperationException("Operation cannot be performed due to non-XML result type.");
            }
        }

        /// <summary>
        /// Returns the name of the root element.
        /// </summary>
        /// <returns>root element name</returns>
        public string GetRootXmlElementName()
        {
            if (ResultType != TransformResultType.Xml)
            {
                throw new InvalidOperationException("Operation cannot be performed due to non-XML result type.");
            }

            // The result stream is shared and may have been read already, so it is rewound before
            // each read.
            if (ResultStream.Position > 0)
                ResultStream.Seek(0, SeekOrigin.Begin);
            string firstElementName = null;

            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreComments = true;
            settings.IgnoreProcessingInstructions = true;
            settings.IgnoreWhitespace = true;

            XmlReader resultReader = XmlReader.Create(ResultStream, settings);
            while (resultReader.Read())
            {
                if (resultReader.NodeType == XmlNodeType.Element)
                {
                    firstElementName = resultReader.Name;
                    break;
                }
            }

            // Returns null when the result has no element.
            return firstElementName;
        }
        /// <summary>
        /// Builds a ServiceGate message.
        /// </summary>
        /// <returns>message</returns>
        public ServiceGateMessage BuildMessage()
        {
            _CheckXmlResultType();

            if (ResultStream.Position > 0)
                ResultStream.Seek(0, SeekOrigin.Begin);
            XmlReader msgReader = XmlReader.Create(ResultStream, ServiceGateMessage.ReaderSettings);
            // Only XML results can be parsed back into a message; the root element determines the
            // message type.
            return ServiceGateMessage._GetFromXmlReader(msgReader, null, null, null);
        }
        /// <summary>
        /// Builds the result using the result type. Returns the result as a string.
        /// </summary>
        /// <returns>result</returns>
        internal string BuildString()
        {
            XmlWriterSettings writerSettings = _CreateWriterSettingsForStringOutput();

            switch (ResultType)
            {
                case TransformResultType.Xml:
                    using (MemoryStream s = new MemoryStream())
                    {
                        _WriteXmlResultToStream(s, writerSettings);
                        // The XML is rewritten with the settings so the encoding matches
                        // writerSettings.Encoding when decoded back to text.
                        return ServiceGateMessage.ReadStringFromStream(s, writerSettings.Encoding);
                    }
                case TransformResultType.Html:
                case TransformResultType.Text:
                    // Html and Text bytes are decoded directly from ResultStream at its current
                    // position, using the settings' encoding.
                    return ServiceGateMessage.ReadStringFromStream(ResultStream, writerSettings.Encoding);
                case TransformResultType.Binary:
                    byte[] buf = ResultStream.ToArray();
                    // Binary data cannot be a string, so it is returned as Base64.
                    return Convert.ToBase64String(buf);
                default:
                    throw new InvalidOperationException(string.Format("Invalid ResultType {'%0'}.", ResultType));
            }
        }
        /// <summary>
        /// Saves the result to a file.
        /// </summary>
        /// <param name="file">file name to create</param>
        internal void SaveAs(string file)
        {
            using (FileStream s = ServiceGateMessage.CreateFileStreamForWriting(file))
            {
                switch (ResultType)
                {
                    case TransformResultType.Xml:
                        _WriteXmlResultToStream(s, this._CreateWriterSettingsForFileOutput());
                        break;
                    case TransformResultType.Html:
                    case TransformResultType.Text:
                    case TransformResultType.Binary:
                        byte[] buf = ResultStream.ToArray();
                        s.Write(buf, 0, buf.Length);
                        break;
                    default:
                        throw new InvalidOperationException(string.Format("Invalid ResultType {'%0'}.", ResultType));
                }
            }

        }
        internal ResponseTransformResult()
        {
        }
        private void _WriteXmlResultToStream(Stream stream, XmlWriterSettings writerSettings)
        {
            if (ResultStream.Position > 0)
                ResultStream.Seek(0, SeekOrigin.Begin);
            XmlReaderSettings readerSettings = new XmlReaderSettings();
            // Whitespace is kept for indented file output and dropped for compact string output.
            readerSettings.IgnoreWhitespace = !writerSettings.Indent;
            // The parser context supplies the expected encoding for decoding the stored bytes.
            XmlParserContext parserContext = new XmlParserContext(null, null, null, XmlSpace.Default, writerSettings.Encoding);

            XmlReader resultReader = XmlReader.Create(ResultStream, readerSettings, parserContext);

            using (XmlWriter writer = XmlWriter.Create(stream, writerSettings))
            {
                writer.WriteNode(resultReader, false);
            }
        }
    }

    #region NonTextElementReadEventArgs
    /// <summary>
    /// Event argument for retrieving the answer
    /// </summary>
    internal class NonTextElementReadEventArgs : EventArgs
    {
        /// <summary>
        /// reader
        /// </summary>
        internal readonly XmlReader Reader;
        /// <summary>
        /// creates a new instance
        /// </summary>
        /// <param name="reader">reader</param>
        internal NonTextElementReadEventArgs(XmlReader reader)
        {
            this.Reader = reader;
        }
    }
    #endregion
    #region RequestProcessingException
    /// <summary>
    /// REquest processing exceptzion.
    /// </summary>
    public sealed class RequestProcessingException : ServiceGateException
    {
        private readonly ServiceGateResponse _Response;
        private readonly RequestProcessingError _Error;

        /// <summary>
        /// Gets the response.
        /// </summary>
        public ServiceGateResponse Response { get { return _Response; } }
        /// <summary>
        /// Gets the error description.
        /// </summary>
        public RequestProcessingError Error { get { return _Error; } }

        /// <summary>
        /// response.Error must be non-null; its message becomes the exception message.
        /// </summary>
        internal RequestProcessingException(ServiceGateResponse response)
            : base(response.Error.Message)
        {
            _Response = response;
            _Error = response.Error;
        }

        /// <summary>
        /// Returns string with full text of the exception and details.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append(base.ToString());
            sb.Append(Environment.NewLine);
            sb.Append("Server-side exception: ");
            // Appends the server-side error after the local stack trace so both show up in logs.
            sb.Append(this.Error.ToString());
            return sb.ToString();
        }
    }
    #endregion

}
