using System.Xml;

namespace Velmetia.WS.ServiceGate
{
    /// <summary>
    /// Class that represents the Print GateMessage.
    /// </summary>
    public sealed class PrintRequest : ServiceGateRequest<PrintResponse>
    {
        #region Public

        /// <summary>
        /// Returns the name of the element which identifies the message.
        /// </summary>
        public const string RootElementName = "PRINT";

        /// <summary>
        /// Returns the name of the element which identifies the message.
        /// </summary>
        public override string GetRootElementName() { return RootElementName; }

        internal override void WriteRootAttributes(XmlWriter writer)
        {
            base.WriteRootAttributes(writer);
            // A ReportId of 0 or less is not written. Reading treats a missing ReportId as 0.
            if (ReportId > 0) writer.WriteAttributeString("reportId", ReportId.ToString());
            writer.WriteAttributeString("copies", CopiesNumber.ToString());
            writer.WriteAttributeString("target", XmlGateConvert.FromPrintingTarget(Target));

            // Printer targets write only printerName. All other targets write fileFormat and
            // returnFileContent, plus fileName when set. ReadRootAttributes branches the same way,
            // so both must stay in step.
            if (Target == PrintingTarget.Printer)
            {
                writer.WriteAttributeString("printerName", PrinterName);
            }
            else
            {
                writer.WriteAttributeString("fileFormat", XmlGateConvert.FromPrintingFileFormat(FileFormat));

                if (!string.IsNullOrEmpty(FileName)) writer.WriteAttributeString("fileName", FileName);

                writer.WriteAttributeString("returnFileContent", XmlGateConvert.FromBoolean(ReturnFileContent));
            }

            if (FolderId > 0) writer.WriteAttributeString("folderId", FolderId.ToString());
        }

        internal override void WriteMessageContent(XmlWriter writer)
        {
            if (this.ReportDefinition != null)
                this.ReportDefinition.Write(writer);

            if (Arguments != null && Arguments.Count > 0)
                Arguments.Write(writer);

            if (this.Filter != null)
                this.Filter.Write(writer);

            if (Records != null && Records.Count > 0)
                Records.Write(writer, DataRecordList.ClassElementName);

            if (this.HttpContextInfo != null)
                this.HttpContextInfo.Write(writer);
        }

        #endregion Public
        #region Private

        private int _ReportId = default(int);
        private ReportDefinition _ReportDefinition = default(ReportDefinition);
        private PrintingTarget _Target = default(PrintingTarget);
        private PrintingFileFormat _FileFormat = default(PrintingFileFormat);
        private string _PrinterName = default(string);
        /// <summary>
        /// Starts at 1 copy. Reading uses the same value when copies is missing.
        /// </summary>
        private int _CopiesNumber = 1;
        private Filter _Filter = default(Filter);
        private DataRecordList _Records = new DataRecordList();
        private ReportArgumentList _Arguments = default(ReportArgumentList);
        private string _FileName = default(string);
        private int _FolderId = default(int);
        private bool _ReturnFileContent = false;
        #endregion Private

        #region Public Class members

        #endregion Public

        #region Constructors

        /// <summary>
        /// Constructs a new instance of PrintRequest.
        /// </summary>        
        public PrintRequest()
        {
        }



        #endregion Constructors
        #region Private Methods



        internal override void ReadRootAttributes(XmlReader reader)
        {
            base.ReadRootAttributes(reader);
            this.ReportId = XmlGateConvert.ToInt32(reader.GetAttribute("reportId"), 0);
            this.CopiesNumber = XmlGateConvert.ToInt32(reader.GetAttribute("copies"), 1);
            // Target must be read before the branch, because it decides which of the later
            // attributes are read.
            this.Target = XmlGateConvert.ToPrintingTarget(reader.GetAttribute("target"));

            if (Target == PrintingTarget.Printer)
                this.PrinterName = reader.GetAttribute("printerName");
            else
            {
                FileFormat = XmlGateConvert.ToPrintingFileFormat(reader.GetAttribute("fileFormat"));
                string fileName = reader.GetAttribute("fileName");
                if (!string.IsNullOrEmpty(fileName)) this.FileName = fileName;
                this.ReturnFileContent = XmlGateConvert.ToBoolean(reader.GetAttribute("returnFileContent"), false);
            }
            this.FolderId = XmlGateConvert.ToInt32(reader.GetAttribute("folderId"), 0);
          
        }

        internal override void ReadMessageContent(XmlReader reader)
        {
            if (XmlReadingSupport.MoveToFirstChildElement(reader))
            {
                int depth = reader.Depth;
                while (reader.Depth == depth)
                {
                    switch (reader.Name)
                    {
                        case "reportDefinition":
                            this.ReportDefinition = new ReportDefinition(reader);
                            break;
                        case "FILTER":
                            this.Filter = new Filter(reader);
                            break;
                        case "arguments":
                            this.Arguments = new ReportArgumentList(reader);
                            break;
                        case "RECORDS":
                            this.Records = new DataRecordList(reader);
                            break;
                        case "HTTPCONTEXTINFO":
                            this.HttpContextInfo = new HttpContextInfo(reader);
                            break;
                        default:
                            // HTTPCONTEXTINFO is also accepted, even though it is not in the list
                            // of expected names passed here.
                            ThrowHelper.UnexpectedElement(reader, "reportDefinition", "FILTER", "arguments", "RECORDS");
                            break;
                    }
                }

                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// Identification of the report to print. Required when validating the filter.
        /// </summary>
        public int ReportId
        {
            get { return _ReportId; }
            set { _ReportId = value; }
        }

        /// <summary>
        /// Inline report definition.
        /// Alternative of <see cref="ReportId"/>.
        /// </summary>
        public ReportDefinition ReportDefinition
        {
            get { return _ReportDefinition; }
            set { _ReportDefinition = value; }
        }

        /// <summary>
        /// Where the report has to be printed to.
        /// </summary>
        public PrintingTarget Target
        {
            get { return _Target; }
            set { _Target = value; }
        }

        /// <summary>
        /// File format for the report.
        /// </summary>
        public PrintingFileFormat FileFormat
        {
            get { return _FileFormat; }
            set { _FileFormat = value; }
        }

        /// <summary>
        /// Name of the printer in which the report will be printed.
        /// </summary>
        public string PrinterName
        {
            get { return _PrinterName; }
            set { _PrinterName = value; }
        }

        /// <summary>
        /// Amount of copies to print.
        /// </summary>
        public int CopiesNumber
        {
            get { return _CopiesNumber; }
            set { _CopiesNumber = value; }
        }

        /// <summary>
        /// Specifies the filter that determines the range of data to print.
        /// </summary>
        public Filter Filter
        {
            get { return _Filter; }
            set { _Filter = value; }
        }

        /// <summary>
        /// Alternative for <see cref="Filter"/>. Sets record instances to print.
        /// </summary>
        public DataRecordList Records
        {
            get { return _Records; }
            set { _Records = value; }
        }

        /// <summary>
        /// Sets values for report arguments (parameters).
        /// </summary>
        public ReportArgumentList Arguments
        {
            get { return _Arguments; }
            set { _Arguments = value; }
        }

        /// <summary>
        /// User defined name for the stored file. If blank, a generated name will be used.
        /// </summary>
        public string FileName
        {
            get { return _FileName; }
            set { _FileName = value; }
        }

        /// <summary>
        /// Id of the folder in which the generated document will be saved.
        /// If not specified, it will be saved in the user's Main contents folder.
        /// </summary>
        public int FolderId
        {
            get { return _FolderId; }
            set { _FolderId = value; }
        }

        /// <summary>
        /// Flags whether the generated file must be returned as a parameter in the response contents or not.
        /// </summary>
        public bool ReturnFileContent
        {
            get { return _ReturnFileContent; }
            set { _ReturnFileContent = value; }
        }

        #endregion

    }
}
