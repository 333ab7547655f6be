/*
 * Models a merge exchange and the shared machinery that turns XML into message objects and back.
 * MergeRequest carries SOURCE records, one DESTINATION record and optional context info;
 * MergeResponse carries SOURCE and DESTINATION records or an error. Loading from a file, string,
 * stream or document ends in _GetFromXmlReader, which looks up the root element name in
 * MessageDictionary; when a handler is given, the input is offered to it first, and non-XML input
 * or unknown roots can succeed only through the handler. Both directions keep the same order: root
 * name, root attributes, then content.
 */
using System;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.IO;

namespace Velmetia.WS.ServiceGate
{
    public sealed class MergeRequest : ServiceGateRequest<MergeResponse>
    {
        public const string RootElementName = "MERGE";

        public override string GetRootElementName()
        {
            return RootElementName;
        }

        /// <summary>
        /// Both start as empty instances, so a newly built request can be written without setting
        /// them first.
        /// </summary>
        private DataRecordList _SourceRecords = new DataRecordList();
        private DataRecord _DestinationRecord= new DataRecord();

        public MergeRequest()
        {
        }

        internal override void ReadMessageContent(XmlReader reader)
        {
            if (XmlReadingSupport.MoveToFirstChildElement(reader))
            {
                // Each branch must leave the reader on the next sibling or on the root's end tag,
                // whose lower depth ends the loop before ReadEndElement consumes it. A repeated
                // SOURCE replaces the earlier list.
                int parentDepth = reader.Depth;
                
                while (reader.Depth == parentDepth)
                {
                    switch (reader.Name)
                    {
                        case "SOURCE":
                            this.SourceRecords = new DataRecordList(reader, "SOURCE");
							break;
                        case "DESTINATION":
						    var destinationRecords = new DataRecordList(reader, "DESTINATION");
							// Only the first record of the DESTINATION list is kept; any further
							// records are dropped.
							this.DestinationRecord = destinationRecords[0];					                     	
                            break;
						case "HTTPCONTEXTINFO":
						    HttpContextInfo=new HttpContextInfo(reader);
                            break;

                        default:
                            // Skipping keeps the depth loop moving past elements this message does
                            // not handle.
                            XmlReadingSupport.SkipCurrentElement(reader);
                            break;
                    }
                }

                reader.ReadEndElement();
            }
		}
		
        /// <summary>
        /// Writes SOURCE and DESTINATION every time, in that order, and writes HTTPCONTEXTINFO only
        /// when it is set.
        /// </summary>
        internal override void WriteMessageContent(XmlWriter writer)
        {
                        
            writer.WriteStartElement("SOURCE");
            SourceRecords.Write(writer,null);
            writer.WriteEndElement();

            writer.WriteStartElement("DESTINATION");
            DestinationRecord.Write(writer);
            writer.WriteEndElement();
            if(HttpContextInfo!=null)
				HttpContextInfo.Write(writer);
   
        }

        #region  Properties
        public DataRecordList SourceRecords
        {
            get { return _SourceRecords; }
            set { _SourceRecords = value; }
        }
        
        public DataRecord DestinationRecord
        {
            get { return _DestinationRecord; }
            set { _DestinationRecord = value; }
        }
        #endregion
    }
    
    /// <summary>
    /// Root element MERGERESULT. Unlike the request, DestinationRecord starts null and stays null
    /// when the DESTINATION element holds no records.
    /// </summary>
    public sealed class MergeResponse : ServiceGateResponse
    {
        public const string RootElementName = "MERGERESULT";

        private DataRecord _DestinationRecord;

        public override string GetRootElementName()
        {
            return RootElementName;
        }

        private DataRecordList _SourceRecords = new DataRecordList();

        public MergeResponse()
        {
        }

        /// <summary>
        /// Turns a merge result into a replication-state update with action Merge, addressed to
        /// this response's DatabaseId and carrying its SourceRecords as the records.
        /// </summary>
        internal UpdateReplicationStateRequest ToUpdateReplicationStateRequest()
        {
            UpdateReplicationStateRequest request = new UpdateReplicationStateRequest();

            request.Action = ReplicationAction.Merge;
            request.DestinationDatabaseId = this.DatabaseId;
            request.Records = SourceRecords;

            return request;
        }
		 #region  Properties
        public DataRecordList SourceRecords
        {
            get { return _SourceRecords; }
            set { _SourceRecords = value; }
        }
        
       
        public DataRecord DestinationRecord
        {
            get { return _DestinationRecord; }
            set { _DestinationRecord = value; }
        }
        #endregion
       
       
        #region Serialization Support

        internal override void ReadMessageContent(XmlReader reader)
        {
            // _InitializeFromReader has already run ReadRootAttributes before this check of State;
            // a failure response is read as an error message instead of as records.
            if (State == ResponseState.Failure)
                ReadFailureMessage(reader);
            else
            {
                if (XmlReadingSupport.MoveToFirstChildElement(reader))
                {
                    int parentDepth = reader.Depth;

                    while (reader.Depth == parentDepth)
                    {
                        switch (reader.Name)
                        {
                            case "SOURCE":
                                this.SourceRecords = new DataRecordList(reader, "SOURCE");
                                break;

                            case "DESTINATION":
                                DataRecordList destinationRecords = new DataRecordList(reader, "DESTINATION");
                                // An empty DESTINATION list leaves DestinationRecord unchanged
                                // instead of indexing into it.
                                if (destinationRecords.Count > 0)
                                    this.DestinationRecord = destinationRecords[0];
                                break;

                            default:
                                XmlReadingSupport.SkipCurrentElement(reader);
                                break;
                        }
                    }

                    reader.ReadEndElement();
                }
            }
        }

        internal override void WriteMessageContent(XmlWriter writer)
        {
            // Mirrors reading: a failure writes only the error, and a success always writes both
            // SOURCE and DESTINATION, leaving DESTINATION empty when there is no record.
            if (State == ResponseState.Failure)
                WriteError(writer);
            else
            {
                writer.WriteStartElement("SOURCE");
                SourceRecords.Write(writer, null);
                writer.WriteEndElement();

                writer.WriteStartElement("DESTINATION");
                if (DestinationRecord != null)
                    DestinationRecord.Write(writer);
                writer.WriteEndElement();
            }
        }
        #endregion
    }

    /// <summary>
    /// Base for root-level messages. Subclasses supply the root name, the root attribute handling
    /// and the content, while this class owns the parsing entry points, the transform dispatch and
    /// the serialization to strings and XSLT.
    /// </summary>
    public abstract class ServiceGateMessage
    {
        // Settings for reading and writing XML documents.
        internal static readonly XmlReaderSettings ReaderSettings = _CreateXmlReaderSettings();
        internal static readonly XmlWriterSettings WriterSettingsForFileOutput = _CreateWriterSettingsForFileOutput();
        internal static readonly XmlWriterSettings WriterSettingsForStringOutput = _CreateWriterSettingsForStringOutput();

        public abstract string GetRootElementName();

        internal abstract void ReadMessageContent(XmlReader reader);

        internal abstract void ReadRootAttributes(XmlReader reader);

        /// <summary>
        /// Called with the root element's name before anything else is read, so a subclass can
        /// reject a document that belongs to another message type.
        /// </summary>
        internal abstract void CheckRootElementName(string rootElementName);
        internal abstract void WriteRootAttributes(XmlWriter writer);

        internal abstract void WriteMessageContent(XmlWriter writer);

        public abstract void SaveAs(string file);        
        
        public abstract string BuildOutput();

        private string _TransformReference;

        /// <summary>
        /// If you write a transform and you have a couple of input files you need to transform, you can 
        /// sign this file when handling the event of transform. Then this reference is used when you need 
        /// to identify that event and for instace save it under different name than the others.
        /// The property can be avoided.
        /// </summary>
        public string TransformReference
        {
            get { return _TransformReference; }
            set { _TransformReference = value; }
        }

        /// <summary>
        /// Serializes the message into a memory stream as a full document and decodes it with the
        /// string settings' encoding.
        /// </summary>
        public string RawXml
        {
            get
            {
                using (var stream = new MemoryStream())
                {
                    WriteMessageContentToStream(stream, WriterSettingsForStringOutput);
                    return ReadStringFromStream(stream, WriterSettingsForStringOutput.Encoding);
                }
            }
        }

        /// <summary>
        /// Writers leave the stream positioned at its end; without the rewind, ReadToEnd would
        /// return an empty string.
        /// </summary>
        internal static string ReadStringFromStream(Stream stream, System.Text.Encoding encoding)
        {
            // seek to begin.
            if (stream.Position > 0)
                stream.Seek(0, SeekOrigin.Begin);

            var reader = new System.IO.StreamReader(stream, encoding);
            return reader.ReadToEnd();
        }

        /// <summary>
        /// Disposing the writer at the end of the using block flushes everything into the stream
        /// before the caller reads it. The stream itself stays open, because the settings do not
        /// ask for the output to be closed.
        /// </summary>
        protected void WriteMessageContentToStream(Stream stream, XmlWriterSettings settings)
        {
            // Prepare the writer.
            using (XmlWriter writerSource = XmlWriter.Create(stream, settings))
            {
                writerSource.WriteStartDocument();
                Write(writerSource);
                writerSource.WriteEndDocument();
            }
        }
        #region Construction

        internal ServiceGateMessage(XmlReader reader)
        {
            this._InitializeFromReader(reader);
        }

        /// <summary>
        /// The order matters: root attributes must be read while the reader is still on the root
        /// start tag, because ReadMessageContent moves it into the children.
        /// </summary>
        private void _InitializeFromReader(XmlReader reader)
        {
            CheckRootElementName(reader.Name);
            ReadRootAttributes(reader);
            this.ReadMessageContent(reader);
        }

        /// <summary>
        /// No source stream or string is passed on, so non-XML input throws NonXmlInputException
        /// here even when a handler is given. This is also the path that re-parses a handler's
        /// output.
        /// </summary>
        internal static ServiceGateMessage GetFromStream(Stream inputStream, EventHandler<MessageTransformEventArgs> transformMethod)
        {
            using (XmlReader reader = XmlReader.Create(inputStream, ReaderSettings))
            {
                // XmlException may be thrown here. 
                return GetFromXmlReader(reader, transformMethod);
            }
        }

        /// <summary>
        /// The node reader is wrapped with ReaderSettings, so comments, processing instructions and
        /// whitespace are filtered as they are for other inputs.
        /// </summary>
        public static ServiceGateMessage GetFromDocument(XmlDocument doc, EventHandler<MessageTransformEventArgs> transformMethod)
        {
            using (XmlReader reader = XmlReader.Create(new XmlNodeReader(doc), ReaderSettings))
            {
                // XmlException may be thrown here.
                return _GetFromXmlReader(reader, transformMethod, null, null);
            }
        }

        public static ServiceGateMessage GetFromDocument(XmlDocument doc)
        {
            return GetFromDocument(doc, null);
        }

        public static ServiceGateMessage GetFromDocument(XPathDocument doc, EventHandler<MessageTransformEventArgs> transformMethod)
        {
            using (XmlReader reader = doc.CreateNavigator().ReadSubtree())
            {
                // XmlException may be thrown here.
                return GetFromXmlReader(reader, transformMethod);
            }
        }
        
        internal static ServiceGateMessage GetFromXmlReader(XmlReader reader, EventHandler<MessageTransformEventArgs> transformMethod)
        {
            return _GetFromXmlReader(reader, transformMethod, null, null);
        }

        /// <summary>
        /// Activator.CreateInstance needs a public parameterless constructor, so each type
        /// registered in MessageDictionary must have one, as MergeRequest does.
        /// </summary>
        private static ServiceGateMessage _GetFromReader(XmlReader reader, Type messageType)
        {
            ServiceGateMessage sgMessage = (ServiceGateMessage)Activator.CreateInstance(messageType);
            sgMessage._InitializeFromReader(reader);
            return sgMessage;
        }


        internal static ServiceGateMessage _GetFromXmlReader(XmlReader reader, EventHandler<MessageTransformEventArgs> transformMethod, FileStream sourceFileStream, string sourceString)
        {
            Exception readException;
            // A failed move to the root element means the input is not XML. It goes to the handler
            // only when there is both a handler and a source to give it; by operator precedence,
            // the throw condition reads as (no stream and no string) or (no handler).
            if (!XmlReadingSupport.TryMoveToRootElement(reader, out readException))
            {
                // Not normal (i.e. XML) input. Will make sense only if we have transform method.
                if (sourceFileStream == null && sourceString == null || transformMethod == null)
                    throw new NonXmlInputException(sourceFileStream, sourceString, readException);

                // Scanning for the root may have advanced the file stream, so it is rewound before
                // the handler receives it.
                if (sourceFileStream != null && sourceFileStream.Position > 0)
                    sourceFileStream.Seek(0, SeekOrigin.Begin);

                var eventArgs = new MessageTransformEventArgs(InputTransformEventReason.NonXmlInput, 
                    null, sourceFileStream, sourceString);
                return _PerformRequestTransform(transformMethod, eventArgs, null);
            }

            Type messageType; 
            // A known root name selects the message type. With a handler, the reader is offered to
            // the handler first and the type is kept as a fallback; without one, the message is
            // built from the reader at once.
            if (MessageDictionary.Current.TryGetValue(reader.Name, out messageType))
            {
                if (transformMethod != null)
                {
                    var eventArgs = new MessageTransformEventArgs(InputTransformEventReason.SystemMessage,
                        reader, null, null);
                    return _PerformRequestTransform(transformMethod, eventArgs, messageType);
                }
                else
                {
                    // Will transform right away.
                    return _GetFromReader(reader, messageType);
                }

            }
            else
            {
                // An unknown root is accepted only when a handler is given. The handler gets the
                // reader and any original source, and with no fallback type it must produce the
                // message itself.
                if (transformMethod != null)
                {
                    // This is normal (i.e. XML) input, but not a standard service message.
                    var eventArgs = new MessageTransformEventArgs(InputTransformEventReason.NonSystemRootElement, 
                        reader, sourceFileStream, sourceString);
                    return _PerformRequestTransform(transformMethod, eventArgs, null);
                }
                else
                {
                    throw new ServiceGateException(String.Format("Invalid root element name {0}.", reader.Name));
                }
            }
        }

        private static ServiceGateMessage _PerformRequestTransform(EventHandler<MessageTransformEventArgs> transformMethod, MessageTransformEventArgs e, Type messageType)
        {
            Stream outputStream = new MemoryStream();
            // The handler writes through e.OutputWriter into a memory stream; disposing the writer
            // when the handler returns flushes that output before it is examined.
            using (XmlWriter writer = e.OutputWriter = XmlWriter.Create(outputStream))
            {
                transformMethod(null, e);
            }

            // A message returned in e.Message wins, then written output, then the fallback to the
            // system message type; with none of these, an exception is raised.
            if (e.Message != null)
            {
                // Returned ServiceGateMessage.
                return e.Message;
            }
            else if (e.WrittenToOutput)
            {
                // The output is re-parsed through GetFromStream with no handler, so it must itself
                // be a system message; a non-XML or unknown root in it throws rather than calling
                // the handler again.
                if (outputStream.Position > 0)
                    outputStream.Seek(0, SeekOrigin.Begin);

                // Have the output transformed and return the ServiceGateMessage out of it.
                return GetFromStream(outputStream, null);
            }
            else if (messageType == null)
            {
                // Non-system or non-XML input has no message type of its own to fall back on.
                throw new ServiceGateException("The transform handler returned no message and wrote no output.");
            }
            else
            {
                // Returned null ServiceGateMessage, but nothing written to output either. Fall back 
                // to standard behaviour.
                return _GetFromReader(e.InputReader, messageType);
            }
        }

        public static ServiceGateMessage GetFromFile(string file)
        {
            return GetFromFile(file, null);
        }

        public static ServiceGateMessage GetFromFile(string file, EventHandler<MessageTransformEventArgs> transformMethod)
        {
            // The open stream is passed along so that non-XML file content can be handed to a
            // transform handler.
            using (var stream = CreateFileStreamForReading(file))
            using (XmlReader reader = XmlReader.Create(stream, ReaderSettings))
            {
                // XmlException and FileNotFoundException may be thrown here.
                return _GetFromXmlReader(reader, transformMethod, stream, null);
            }
        }

        public static ServiceGateMessage GetFromXml(string xml)
        {
            return GetFromXml(xml, null);
        }

        public static ServiceGateMessage GetFromXml(string xml, EventHandler<MessageTransformEventArgs> transformMethod)
        {
            using(StringReader strReader = new StringReader(xml))
            using (XmlReader reader = XmlReader.Create(strReader, ReaderSettings))
            {
                // The raw string is passed so that a handler can receive text that did not parse
                // as XML.
                return _GetFromXmlReader(reader, transformMethod, null, xml);
            }
        }
        
        internal ServiceGateMessage() { }

        #endregion

        #region Writing

        /// <summary>
        /// Root attributes are written right after the start tag and before any content, because
        /// XmlWriter accepts attributes only while the start element is still open.
        /// </summary>
        internal void Write(XmlWriter writer)
        {      
            writer.WriteStartElement(GetRootElementName());
            
            WriteRootAttributes(writer);
            WriteMessageContent(writer);
            
            writer.WriteEndElement(); // RootElementName
        }
        #endregion
        
        #region Misc Helpers

        internal static XmlReaderSettings _CreateXmlReaderSettings()
        {
            XmlReaderSettings settings = new XmlReaderSettings();

            // Skipping comments, processing instructions and whitespace leaves only elements and
            // text, so the Depth and Name checks in the child loops meet element siblings
            // directly.
            settings.IgnoreComments = true;
            settings.IgnoreProcessingInstructions = true;
            settings.IgnoreWhitespace = true;

            settings.ConformanceLevel = ConformanceLevel.Document;

            return settings;
        }
        
        internal static XmlWriterSettings _CreateWriterSettingsForFileOutput()
        {
            XmlWriterSettings settings = new XmlWriterSettings();

            settings.Indent = true;

            return settings;
        }

        internal static XmlWriterSettings _CreateWriterSettingsForStringOutput()
        {
            XmlWriterSettings settings = new XmlWriterSettings();

            settings.Indent = false;
            // Without indentation, no whitespace is added between elements.
            settings.NewLineHandling = NewLineHandling.Entitize; // So that the new lines won't get lost.

            return settings;
        }

        /// <summary>
        /// Serializes the message into memory, rewinds, and feeds it as a reader to the compiled
        /// XSLT, whose result goes to the caller's stream.
        /// </summary>
        public void Transform(XslCompiledTransform transform, XsltArgumentList arguments, Stream outputStream)
        {
            MemoryStream stream = new MemoryStream();
            using (XmlWriter writerSource = XmlWriter.Create(stream))
            {
                Write(writerSource);
            }
            stream.Seek(0, SeekOrigin.Begin);

            XmlReader sourceReader = XmlReader.Create(stream);

            transform.Transform(sourceReader, arguments, outputStream);
        }

        /// <summary>
        /// FileMode.Create replaces an existing file.
        /// </summary>
        internal static FileStream CreateFileStreamForWriting(string file)
        {
            return new FileStream(file, FileMode.Create, FileAccess.Write);
        }

        /// <summary>
        /// FileShare.Read lets other readers open the file meanwhile but refuses writers.
        /// </summary>
        internal static FileStream CreateFileStreamForReading(string file)
        {
            return new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read);
        }

        /// <summary>
        /// Numbering starts at 1, so the default value 0 matches no member.
        /// </summary>
        internal enum MessageSourceKind
        {
            String = 1,
            File = 2,
            XmlDocument = 3
        }

        #endregion
    }
}
