using System;
using System.Xml;

namespace Velmetia.WS.ServiceGate
{
    /// <summary>
    /// Information about a specific record instance
    /// </summary>
    [Serializable]
    public sealed class BatchProcessing : RecordDataItem, IRecordEntity
    {
        /// <summary>
        /// Record element name
        /// </summary>
        internal const string ClassElementName = "BATCH_PROCESSING";

        /// <summary>
        /// Otevřený item
        /// </summary>
        public RecordEntityType EntityType
        {
            get { return RecordEntityType.Relation; }
        }

        /// <summary>
        /// See <see cref="RecordDataItem.ItemType"/> for documentation.
        /// </summary>
        public override RecordDataItemType ItemType
        {
            get { return RecordDataItemType.Relation; }
        }

        /// <summary>
        /// Metoda zapisuje definici prvku do daného XML writeru
        /// </summary>
        /// <param name="writer">XML writer</param>
        internal override void WriteAsXmlElement(XmlWriter writer)
        {
            this.Write(writer);
        }





        /// <summary>
        /// Created with the field, so Records is non-empty after the one-record constructor and
        /// starts empty when reading from XML.
        /// </summary>
        DataRecordList _Records = new DataRecordList();
        /// <summary>
        /// Konstruktor s jedním recordem
        /// </summary>
        /// <param name="dataRecord"><see cref="DataRecord"/></param>
        public BatchProcessing(DataRecord dataRecord) : base()
        {

            _Records.Add(dataRecord);
        }
        /// <summary>
        /// <see cref="DataRecord">DataRecord</see>
        /// </summary>
        public DataRecordList Records
        {
            get { return _Records; }
            set { _Records = value; }
        }


        /// <summary>
        /// Writes item XML presentation to an XmlWriter
        /// </summary>
        /// <param name="writer">target XML writer</param>
        public void Write(XmlWriter writer)
        {
            writer.WriteStartElement(BatchProcessing.ClassElementName);
            // Trigger events come before the records, the same order in which the reader
            // constructor reads them.
            WriteTriggerEvents(writer);
            this.Records.Write(writer, null);
            writer.WriteEndElement();
        }
        /// <summary>
        /// Creates new instance from XmlReader. The instance is assume to exists in a backend implementation.
        /// </summary>
        /// <param name="reader">XML reader</param>
        internal BatchProcessing(XmlReader reader)
        {
            // Checks that the reader sits on BATCH_PROCESSING before any attributes are read.
            XmlReadingSupport.CheckElement(reader, BatchProcessing.ClassElementName);
            ReadTriggerEvents(reader);
            if (XmlReadingSupport.MoveToFirstChildElement(reader))
            {
                int level = reader.Depth;
                // Reads sibling elements at the first child's depth; RECORD children become
                // records and unknown ones are skipped, not rejected.
                while (reader.Depth == level)
                {
                    switch (reader.Name)
                    {
                        case "RECORD":
                            this.Records.Add(new DataRecord(reader));
                            break;
                        default:
                            XmlReadingSupport.SkipCurrentElement(reader);
                            break;
                    }
                }
                // Consumes the end tag of BATCH_PROCESSING so the caller continues after it.
                reader.ReadEndElement();
            }
        }
    }
}
