using System.Xml;

namespace Velmetia.WS.ServiceGate
{
    /// <summary>
    /// Otevření nového záznamu
    /// </summary>
    public sealed class ResetRequest : ServiceGateRequest<ResetResponse>
    {
        /// <summary>
        /// Root element name
        /// </summary>
        public const string RootElementName = "NEW";

        private int _ClassId;
        private int _FolderId;
        private string _FolderName;
        private string _ClassName;
        /// <summary>
        /// Getter for default XML root element name for this type of request
        /// </summary>
        /// <returns>XML element name</returns>
        public override string GetRootElementName()
        {
            return ResetRequest.RootElementName;
        }
        /// <summary>
        /// Writes all member data to the XML writer.
        /// </summary>
        /// <param name="writer">XML writer</param>
        internal override void WriteMessageContent(XmlWriter writer)
        {
            // Records are written before HTTPCONTEXTINFO; the reader accepts both in any order.
            this.Records.Write(writer, null);
            if (this.HttpContextInfo != null) this.HttpContextInfo.Write(writer);

        }



        /// <summary>
        /// Třída pro otevření
        /// </summary>
        public int ClassId
        {
            get { return _ClassId; }
            set { _ClassId = value; }
        }

        /// <summary>
        /// Složka pro nově vytvářený záznam.
        /// </summary>
        public int FolderId
        {
            get { return _FolderId; }
            set { _FolderId = value; }
        }

        /// <summary>
        /// Name of the NewFolder, this le folder may not exists,
        /// in such a case the new folder should be created
        /// </summary>
        public string FolderName
        {
            get { return _FolderName; }
            set { _FolderName = value; }
        }
        /// <summary>
        /// Jméno třídy
        /// </summary>
        public string ClassName
        {
            get { return _ClassName; }
            set { _ClassName = value; }
        }

        DataRecordList _Records = new DataRecordList();
        /// <summary>
        /// <see cref="DataRecord"/>
        /// </summary>
        public DataRecordList Records
        {
            get { return _Records; }
            set { _Records = value; }
        }

        internal override void WriteRootAttributes(XmlWriter writer)
        {
            // The base attributes go first; all of these must be written before any child element.
            base.WriteRootAttributes(writer);

            // The ids are always written, with 0 when unset; reading a missing or unparsable id
            // also gives 0.
            writer.WriteAttributeString("CLASSID", this.ClassId.ToString());
            writer.WriteAttributeString("CLASSNAME", this.ClassName);
            writer.WriteAttributeString("FOLDERID", this.FolderId.ToString());
            writer.WriteAttributeString("FOLDERNAME", this.FolderName);
        }
        internal override void ReadRootAttributes(XmlReader reader)
        {
            base.ReadRootAttributes(reader);

            this.ClassId = XmlGateConvert.ToInt32(reader.GetAttribute("CLASSID"), 0);
            // A missing CLASSNAME or FOLDERNAME attribute reads as null.
            this.ClassName = reader.GetAttribute("CLASSNAME");
            this.FolderId = XmlGateConvert.ToInt32(reader.GetAttribute("FOLDERID"), 0);
            this.FolderName = reader.GetAttribute("FOLDERNAME");
        }
        internal override void ReadMessageContent(XmlReader reader)
        {
            if (XmlReadingSupport.MoveToFirstChildElement(reader))
            {
                int level = reader.Depth;
                while (reader.Depth == level)
                {
                    switch (reader.Name)
                    {
                        case "RECORD":
                            this.Records.Add(new DataRecord(reader));
                            break;
                        // A repeated HTTPCONTEXTINFO element replaces the earlier one, so the last
                        // one wins.
                        case "HTTPCONTEXTINFO":
                            this.HttpContextInfo = new HttpContextInfo(reader);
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

    /// <summary>
    /// Response on the <see cref="ResetRequest"/> request
    /// </summary>
    public sealed class ResetResponse : RecordResposeBase
    {
        /// <summary>
        /// Root element name
        /// </summary>
        public const string RootElementName = "NEWRESULT";
        /// <summary>
        /// Getter for default XML root element name for this type of request
        /// </summary>
        /// <returns>XML element name</returns>
        public override string GetRootElementName()
        {
            return ResetResponse.RootElementName;
        }

        internal override void OnNonRecordElement(object sender, NonRecordElementReadEventArgs e)
        {
            switch (e.Reader.Name)
            {
                case "DETAIL":
                    // DETAIL is the only element besides records allowed in a NEWRESULT; anything
                    // else raises an error.
                    this.ReadDetailElementWithError(e.Reader);
                    break;
                default:
                    ThrowHelper.UnexpectedElement(e.Reader, "DETAIL");
                    break;
            }
        }

        internal override void WriteMessageContent(XmlWriter writer)
        {
            // Base content first, then records, then the error detail, in this order.
            base.WriteMessageContent(writer);
            this.Records.Write(writer, null);
            this.WriteError(writer);
        }
    }
}
