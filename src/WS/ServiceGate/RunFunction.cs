/*
 * Builds and parses the RUN message that asks the server to run a function. WriteMessageContent
 * writes the function identification and the RUN attributes first, then each optional child
 * section that is present. ReadMessageContent reverses this: it reads the known RUN attributes,
 * stores every other RUN attribute as a function parameter in Params.SingleRow, and then
 * dispatches the child elements by name. DataFromClientParamsClass reads and writes a
 * dataFromClientParams element whose serverTempFileInfo rows become ServerTempFileInfo objects
 * holding a file id, a temp path and a content CRC as strings.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace Velmetia.WS.ServiceGate
{
	/// <summary>
	/// Request for run the function
	/// </summary>
    public sealed class RunFunctionRequest : ServiceGateRequest<RunFunctionResponse>, IRecordPeriodListAccessor
    {
        /// <summary>
        /// Holds the name of message root element as it is serialized in XML message.
        /// </summary>
        public const string RootElementName = "RUN";

        /// <summary>
        /// Gets root element name.
        /// </summary>
        /// <returns>Returns <see cref="string"/> with root element name.</returns>
        public override string GetRootElementName()
        {
            return RootElementName;
        }

        #region Members

        /// <summary>
		/// Holds zero or one <c>&lt;params&gt;</c> elements.	
		/// </summary>
		private InputFunctionParams _Params = new InputFunctionParams();
		/// <summary>
		/// Gets/sets the parameters of the function.
		/// </summary>
		public InputFunctionParams Params
		{
			get { return _Params; }
			set { _Params = value; }
		}

        /// <summary>
        /// Params which are written to (UF_UserState)
        /// </summary>
        private InputFunctionStoredParams _StoredParams = new InputFunctionStoredParams();
        /// <summary>
        /// Written only when both this object and its Record are non-null, so a stored-params
        /// object without a record leaves no trace in the message.
        /// </summary>
        public InputFunctionStoredParams StoredParams
        {
            get { return _StoredParams; }
            set { _StoredParams = value; }
        }

        /// <summary>
        /// function indetifiaction by name
        /// </summary>
        private FunctionIdentification _Function = new FunctionIdentification();
        public FunctionIdentification Function
        {
            get { return _Function; }
            set { _Function = value; }
        }

        /// <summary>
        /// Warning is also the value the reader falls back to when auditlogDetail is missing, so an
        /// unset value round-trips unchanged.
        /// </summary>
        private ReturnAuditlogDetailType _ReturnAuditlogDetail = ReturnAuditlogDetailType.Warning;
        public ReturnAuditlogDetailType ReturnAuditlogDetail
        {
            get { return _ReturnAuditlogDetail; }
            set { _ReturnAuditlogDetail = value; }
        }

        /// <summary>
        /// Written only when greater than zero, and read back with 0 as the default, so 0 and
        /// negative values both come back as 0.
        /// </summary>
        private int _FolderId;
        /// <summary>
        /// Attribute FOLDERID for RUN element
        /// </summary>
        public int FolderId
        {
            get { return _FolderId; }
            set { _FolderId = value; }
        }

        private int _TargetFolderId;
        /// <summary>
        /// Attribute TARGETFOLDERID for RUN element
        /// </summary>
        public int TargetFolderId
        {
            get { return _TargetFolderId; }
            set { _TargetFolderId = value; }
        }

        /// <summary>
        /// Written only when true; a missing attribute reads back as false.
        /// </summary>
        private bool _ApplyFilterToSlaves;
        /// <summary>
        /// Wenn true wird das join Query auch beim Ausfuehren der Funktion verwendet.
        /// Bedingung: es gibt Filterwerte (rowtype != unbound in FILTER Element)
        /// bzw. wurden Dataitems im Browse angeben.
        /// </summary>
        public bool ApplyFilterToSlaves
        {
            get { return _ApplyFilterToSlaves; }
            set { _ApplyFilterToSlaves = value; }
        }

        /// <summary>
        /// The reader appends each RECORD child to this list rather than replacing it, so several
        /// RECORD elements give several entries.
        /// </summary>
        private DataRecordList _Records = new DataRecordList();
        public DataRecordList Records
        {
            get { return _Records; }
            set { _Records = value; }
        }

        private FilterList _Filters = new FilterList();
        public FilterList Filters
        {
            get { return _Filters; }
            set { _Filters = value; }
        }

        private BrowseDataDefinition _Browse;
        /// <summary>
        /// It defines wich is client browse configuration (it creates join statement to server)
        /// </summary>
        public BrowseDataDefinition Browse
        {
            get { return _Browse; }
            set { _Browse = value; }
        }

        private FunctionUserData _UserData;
        /// <summary>
        /// Data sent from the client function to the server function.
        /// </summary>
        public FunctionUserData UserData
        {
            get { return _UserData; }
            set { _UserData = value; }
        }

        /// <summary>
        /// Written only when it holds at least one definition; an empty list produces no
        /// outputFiles element.
        /// </summary>
        private FunctionOutputFileDefinitionList _OutputFiles = new FunctionOutputFileDefinitionList();
        public FunctionOutputFileDefinitionList OutputFiles
        {
            get { return _OutputFiles; }
            set { _OutputFiles = value; }
        }

        /// <summary>
        /// Written only when Count is above zero; the null-conditional makes a null list compare as
        /// not above zero, so null is skipped too.
        /// </summary>
        private RecordPeriodsList _RecordPeriodsList = new RecordPeriodsList();
        /// <summary>
        /// Zeitspannen der Datensätze in <see cref="Records"/>
        /// </summary>
        public RecordPeriodsList RecordPeriodsList
        {
            get { return _RecordPeriodsList; }
            set { _RecordPeriodsList = value; }
        }

        #endregion Members

        #region Methods

        /// <summary>
        /// Order matters: Function.Write and the four attribute writes must come before any child
        /// element, because XmlWriter cannot add attributes to RUN once content has been written.
        /// The child sections follow in a fixed order that the reader does not depend on, since it
        /// dispatches by element name.
        /// </summary>
        internal override void WriteMessageContent(XmlWriter writer)
        {
            Function.Write(writer);
            if (FolderId > 0) writer.WriteAttributeString("FOLDERID", XmlGateConvert.ToString(FolderId));
            if (TargetFolderId > 0) writer.WriteAttributeString("TARGETFOLDERID", XmlGateConvert.ToString(TargetFolderId));
            if (ApplyFilterToSlaves) writer.WriteAttributeString("applyFilterToSlaves", XmlGateConvert.ToString(ApplyFilterToSlaves));
            writer.WriteAttributeString("auditlogDetail", XmlGateConvert.FromReturnAuditlogDetailType(ReturnAuditlogDetail));
            if (Params != null) Params.Write(writer);
            if (StoredParams != null && StoredParams.Record != null) StoredParams.Write(writer);
            if (Records != null) Records.Write(writer, null);
            if (Filters != null) Filters.Write(writer);
            if (Browse != null) Browse.Write(writer);
            if (OutputFiles != null && OutputFiles.Count > 0) OutputFiles.Write(writer);
            if (this.UserData != null)
                this.UserData.Write(writer);
            if (this.RecordPeriodsList?.Count > 0)        
                this.RecordPeriodsList.Write(writer);
            // HttpContextInfo is inherited; it is written last and read back from an
            // HTTPCONTEXTINFO child.
            if (this.HttpContextInfo != null)
                this.HttpContextInfo.Write(writer);
        }
        #endregion Methods

        #region .ctors
        /// <summary>
        /// Leaves Records and Filters as empty lists and Function as a fresh identification.
        /// ReadMessageContent relies on this, because it adds to Records and Filters without
        /// creating them.
        /// </summary>
        public RunFunctionRequest()
        {
            _ApplyFilterToSlaves = false;
            ReturnAuditlogDetail = ReturnAuditlogDetailType.Warning;
            Function = new FunctionIdentification();
            Records = new DataRecordList();
            Filters = new FilterList();
        }
        #endregion

        internal override void ReadRootAttributes(XmlReader reader)
        {
            base.ReadRootAttributes(reader);
        }

        /// <summary>
        /// Runs with the reader on the RUN element. GetAttribute does not move the reader, while
        /// the MoveToNextAttribute loop does, so the known attributes are read before that loop.
        /// </summary>
        internal override void ReadMessageContent(XmlReader reader)
        {
            Function = new FunctionIdentification(reader);
            FolderId = XmlGateConvert.ToInt32(reader.GetAttribute("FOLDERID"), 0);
            TargetFolderId = XmlGateConvert.ToInt32(reader.GetAttribute("TARGETFOLDERID"), 0);
            ApplyFilterToSlaves = XmlGateConvert.ToBoolean(reader.GetAttribute("applyFilterToSlaves"), false);
            ReturnAuditlogDetail = XmlGateConvert.ToReturnAuditlogDetailType(reader.GetAttribute("auditlogDetail"), ReturnAuditlogDetailType.Warning);
            //	Parametry jako atributy
            bool hasParamsAsAttributes = false;
            while (reader.MoveToNextAttribute())
            {
                // An attribute whose name is not in _NonParamsRunAttributes becomes a parameter.
                // For example, amount="5" sets item amount to the string "5", and amount="" sets
                // it to DBNull.Value.
                if (!_NonParamsRunAttributes.Contains(reader.Name))
                {
                    hasParamsAsAttributes = true;
                    if (string.IsNullOrEmpty(reader.Value))
                        Params.SingleRow.SetItem(reader.Name, DBNull.Value);
                    else
                        Params.SingleRow.SetItem(reader.Name, reader.Value);
                }
            }

            //  move back from attributes
            if (XmlReadingSupport.MoveToFirstChildElement(reader))
            {
                // Each branch must consume its whole element and leave the reader on the next
                // sibling or on the closing RUN tag. The depth then drops after the last child,
                // and ReadEndElement consumes the closing tag.
                int startDepth = reader.Depth;
                while (reader.Depth == startDepth)
                {
                    switch (reader.Name)
                    {
                        case "params":
                            // Attribute parameters were written into the existing
                            // Params.SingleRow, and building a new InputFunctionParams would
                            // discard them, so having both forms is rejected.
                            if (hasParamsAsAttributes)
                                throw new ServiceGateException("Params already defined as root attributes.");
                            Params = new InputFunctionParams(reader);
                            break;
                        case "storedParams":
                            StoredParams = new InputFunctionStoredParams(reader);
                            break;
                        // RECORD and FILTER may repeat and each occurrence is appended. The other
                        // sections replace their property, so a repeated one keeps only its last
                        // occurrence.
                        case "RECORD":
                            Records.Add(new DataRecord(reader));
                            break;
                        case "FILTER":
                            Filters.Add(new Filter(reader));
                            break;
                        case "browse":
                            Browse = new BrowseDataDefinition();
                            Browse.Read(reader);
                            break;
                        case "USERDATA":
                            this.UserData = new FunctionUserData(reader);
                            break;
                        case "outputFiles":
                            OutputFiles = new FunctionOutputFileDefinitionList();
                            OutputFiles.Read(reader);
                            break;
                        case "PERIODS":
                            this.RecordPeriodsList = new RecordPeriodsList(reader);
                            break;
                        case "HTTPCONTEXTINFO":
                            this.HttpContextInfo = new HttpContextInfo(reader);
                            break;
                        default:
                            // This branch does not advance the reader, so the loop relies on
                            // UnexpectedElement not returning normally.
                            ThrowHelper.UnexpectedElement(reader, "params", "storedParams", "RECORD", "FILTER", "USERDATA");
                            break;
                    }
                }
                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// Matching is exact and case-sensitive, so "folderid" would be taken as a parameter. A new
        /// RUN attribute must be listed here, or reading would also store it in Params.
        /// </summary>
        private static List<string> _NonParamsRunAttributes = new List<string>(new string[]{"xmlns","FUNCTIONID","FUNCTIONNAME","CLASSID","FOLDERID","HIDDEN","TARGETFOLDERID","applyFilterToSlaves", "auditlogDetail", "TRANSFORMATION", "SourceDatabaseNumber"});
    }

    /// <summary>
    /// Data (stránka) sdělující serveru jaká data (temp file s CRC) jsou vstupem do běhu funkce.
    /// </summary>
    internal sealed class DataFromClientParamsClass
    {
        /// <summary>
        /// Class element name
        /// &lt;dataFromClientParams&gt; ... &lt;serverTempFileInfo fileId="" serverTempFilePath="" serverContentCRC=""/&gt;* ... &lt;/dataFromClientParams&gt;
        /// </summary>
        internal const string CLASS_ELEMENT_NAME = "dataFromClientParams";
        internal const string CLASS_ELEMENT_ROW_NAME = "serverTempFileInfo";
        private const string ATTRIBUTE_FILE_ID = "fileId";
        private const string ATTRIBUTE_SERVER_FILE_TEMP_PATH = "serverTempFilePath";
        private const string ATTRIBUTE_SERVER_CONTENT_CRC = "serverContentCRC";

        #region Members

        /// <summary>
        /// Stays null until the first row is read or a list is assigned, and Write treats null as
        /// no rows.
        /// </summary>
        private System.Collections.Generic.List<ServerTempFileInfo> _TempFiles;
        internal System.Collections.Generic.List<ServerTempFileInfo> ServerTempFiles
        {
            get { return _TempFiles; }
            set { _TempFiles = value; }
        }

        #endregion

        #region .ctors internal

        internal DataFromClientParamsClass(System.Xml.XmlReader reader)
        {
            XmlReadingSupport.CheckElement(reader, CLASS_ELEMENT_NAME);
            if (XmlReadingSupport.MoveToFirstChildElement(reader))
            {
                int startDepth = reader.Depth;
                while (reader.Depth == startDepth)
                {
                    // Rows are read from attributes only. A missing attribute gives a null string
                    // in the resulting ServerTempFileInfo.
                    if (reader.Name == CLASS_ELEMENT_ROW_NAME)
                    {
                        if (ServerTempFiles == null)
                            ServerTempFiles = new System.Collections.Generic.List<ServerTempFileInfo>();

                        ServerTempFileInfo serverTempFileInfo = new ServerTempFileInfo(
                            reader.GetAttribute(ATTRIBUTE_FILE_ID), reader.GetAttribute(ATTRIBUTE_SERVER_FILE_TEMP_PATH), reader.GetAttribute(ATTRIBUTE_SERVER_CONTENT_CRC));
                        
                        ServerTempFiles.Add(serverTempFileInfo);

                        // A single Read steps past an empty serverTempFileInfo element; a row with
                        // content would instead move the reader into that content and change the
                        // depth, so rows are expected to be empty elements.
                        reader.Read();
                    }
                    else
                    {
                        // Any child other than serverTempFileInfo is handed to ThrowHelper; the
                        // reader is not advanced here.
                        ThrowHelper.UnexpectedElement(reader, CLASS_ELEMENT_ROW_NAME);
                    }
                }
                reader.ReadEndElement();
            }
        }


        /// <summary>
        /// Create an empty list on the server side
        /// </summary>
        internal DataFromClientParamsClass()
        {
        }
        #endregion .ctors

        /// <summary>
        /// Always writes the dataFromClientParams element, empty when there are no rows. XmlWriter
        /// writes a null attribute value as an empty string, so a null field reads back as ""
        /// rather than null.
        /// </summary>
        internal void Write(System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement(CLASS_ELEMENT_NAME);

            // plnime jen tabulku <serverTempFileInfo fileId="" serverTempFilePath="" serverContentCRC=""/>
            if (ServerTempFiles != null)
            {
                foreach (var item in ServerTempFiles)
                {
                    writer.WriteStartElement(CLASS_ELEMENT_ROW_NAME);
                    writer.WriteAttributeString(ATTRIBUTE_FILE_ID, item.FileId);
                    writer.WriteAttributeString(ATTRIBUTE_SERVER_FILE_TEMP_PATH, item.ServerTempFilePath);
                    writer.WriteAttributeString(ATTRIBUTE_SERVER_CONTENT_CRC, item.ServerContentCRC);
                    writer.WriteEndElement();
                }
            }

            writer.WriteEndElement();
        }

    }

    /// <summary>
    /// Immutable holder for one serverTempFileInfo row. Values are stored exactly as given, with no
    /// checks, and null is accepted for each of them.
    /// </summary>
    public sealed class ServerTempFileInfo
    {
        public readonly string FileId;
        public readonly string ServerTempFilePath;
        public readonly string ServerContentCRC;

        public ServerTempFileInfo(string fileId, string serverTempFilePath, string serverContentCRC)
        {
            this.FileId = fileId;
            this.ServerTempFilePath = serverTempFilePath;
            this.ServerContentCRC = serverContentCRC;
        }
    }

}
