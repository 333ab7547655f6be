using System;
using System.Xml;

namespace Velmetia.WS.ServiceGate
{
    /// <summary>
    /// Represents one data record: its identification (class, number, GUID, reference, name,
    /// key data items), the master row with its attributes and relations, the slave rows,
    /// the categories and the user data.
    /// </summary>
    public sealed class DataRecord
    {
        internal const string ClassElementName = "RECORD";

        /// <summary>
        /// Creates a new empty record.
        /// </summary>
        public DataRecord() { }

        /// <summary>
        /// Creates a new record identified by its class and number.
        /// </summary>
        /// <param name="classId">The id of the class of the record.</param>
        /// <param name="recordNumber">The number of the record.</param>
        public DataRecord(int classId, int recordNumber)
        {
            ClassId = classId;
            RecordNumber = recordNumber;
        }

        #region Properties

        /// <summary>
        /// Gets or sets the id of the class of the record. 0 (not written) means not set.
        /// </summary>
        public int ClassId
        {
            get { return _ClassId; }
            set { _ClassId = value; }
        }
        private int _ClassId;

        /// <summary>
        /// Gets or sets the number of the record. 0 (not written) means not set, e.g. a new record.
        /// </summary>
        public int RecordNumber
        {
            get { return _RecordNumber; }
            set { _RecordNumber = value; }
        }
        private int _RecordNumber;

        /// <summary>
        /// Gets or sets the unique number (GUID) of the record. <see cref="Gunid.Empty"/> is not written.
        /// </summary>
        public Gunid Gunid
        {
            get { return _Gunid; }
            set { _Gunid = value; }
        }
        private Gunid _Gunid = Gunid.Empty;

        /// <summary>
        /// Gets or sets the reference of the record. <see cref="RecordReference.NotSet"/> is not
        /// written, <see cref="RecordReference.Null"/> is written as an empty value.
        /// </summary>
        public RecordReference Reference
        {
            get { return _Reference; }
            set { _Reference = value; }
        }
        private RecordReference _Reference = RecordReference.NotSet;

        /// <summary>
        /// Gets or sets the name of the record. <see cref="RecordName.NotSet"/> is not
        /// written, <see cref="RecordName.Null"/> is written as an empty value.
        /// </summary>
        public RecordName Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        private RecordName _Name = RecordName.NotSet;

        /// <summary>
        /// Gets or sets how the record is identified, e.g. by its key data items.
        /// </summary>
        public RecordIdentifierSettings IdentifierSettings
        {
            get { return _IdentifierSettings; }
            set { _IdentifierSettings = value; }
        }
        private RecordIdentifierSettings _IdentifierSettings = RecordIdentifierSettings.CreateDefaultSettings();

        /// <summary>
        /// Gets or sets the master (header) row of the record.
        /// </summary>
        public MasterDataRow MasterRow
        {
            get { return _MasterRow; }
            set { _MasterRow = value; }
        }
        private MasterDataRow _MasterRow = new MasterDataRow();

        /// <summary>
        /// Gets or sets the slave rows of the record. Null (the default) writes no SLAVES element,
        /// so the slave rows stay untouched.
        /// </summary>
        public SlaveDataRowList SlaveRows
        {
            get { return _SlaveRows; }
            set { _SlaveRows = value; }
        }
        private SlaveDataRowList _SlaveRows;

        /// <summary>
        /// Gets or sets the categories of the record. Null (the default) writes no Categories element.
        /// </summary>
        public CategoryItemList Categories
        {
            get { return _Categories; }
            set { _Categories = value; }
        }
        private CategoryItemList _Categories;

        /// <summary>
        /// Gets or sets the batch processing of the record, or null.
        /// </summary>
        public BatchProcessing BatchProcessing
        {
            get { return _BatchProcessing; }
            set { _BatchProcessing = value; }
        }
        private BatchProcessing _BatchProcessing;

        /// <summary>
        /// Gets or sets the defined change of the record, or null.
        /// </summary>
        public DefinedChange DefinedChange
        {
            get { return _DefinedChange; }
            set { _DefinedChange = value; }
        }
        private DefinedChange _DefinedChange;

        /// <summary>
        /// Gets or sets the defined printing of the record, or null.
        /// </summary>
        public DefinedPrinting DefinedPrinting
        {
            get { return _DefinedPrinting; }
            set { _DefinedPrinting = value; }
        }
        private DefinedPrinting _DefinedPrinting;

        /// <summary>
        /// Gets or sets the user data of the record, or null.
        /// </summary>
        public RecordUserData UserData
        {
            get { return _UserData; }
            set { _UserData = value; }
        }
        private RecordUserData _UserData;

        #endregion Properties

        #region Read/Write from/to XML

        /// <summary>
        /// Reads a RECORD element; the reader is left after it.
        /// </summary>
        internal DataRecord(XmlReader reader)
        {
            XmlReadingSupport.CheckElement(reader, ClassElementName);
            _ReadRecordAttributes(reader);
            _ReadRecordEntities(reader);
        }

        private void _ReadRecordAttributes(XmlReader reader)
        {
            if (reader.AttributeCount <= 0)
                return;

            // As for a slave row, every XML attribute that is not one of the record's own
            // becomes a master attribute.
            while (reader.MoveToNextAttribute())
            {
                switch (reader.Name)
                {
                    case "CLASSID":
                        ClassId = XmlGateConvert.ToInt32(reader.Value, 0);
                        break;
                    case "ID":
                        RecordNumber = XmlGateConvert.ToInt32(reader.Value, 0);
                        break;
                    case "GUNID":
                        Gunid = new Gunid(reader.Value);
                        break;
                    case "REFERENCE":
                        // An empty value reads as RecordReference.Null.
                        Reference = reader.Value;
                        break;
                    case "NAME":
                        Name = reader.Value;
                        break;
                    case "keyAttributes":
                        if (!string.IsNullOrEmpty(reader.Value))
                            IdentifierSettings.KeyDataItems = new KeyDataItemList(reader.Value);
                        break;
                    default:
                        if (reader.Name == "xmlns" || reader.Prefix == "xmlns")
                            break;
                        MasterRow.Attributes.Add(new AttributeItem(reader));
                        break;
                }
            }
            reader.MoveToElement();
        }

        private void _ReadRecordEntities(XmlReader reader)
        {
            if (!XmlReadingSupport.MoveToFirstChildElement(reader))
                return;

            // The entities are numbered in document order, so that writing keeps their order.
            int depth = reader.Depth;
            int ordinalIndex = 1;
            while (reader.Depth == depth)
            {
                switch (reader.Name)
                {
                    case AttributeItem.ClassElementName:
                        AttributeItem attributeItem = new AttributeItem(reader);
                        attributeItem.OrdinalIndex = ordinalIndex++;
                        MasterRow.Attributes.Add(attributeItem);
                        break;
                    case RelationItem.ClassElementName:
                        RelationItem relationItem = new RelationItem(reader);
                        relationItem.OrdinalIndex = ordinalIndex++;
                        MasterRow.Relations.Add(relationItem);
                        break;
                    case SlaveDataRowList.ClassElementName:
                        SlaveRows = new SlaveDataRowList(reader);
                        SlaveRows.OrdinalIndex = ordinalIndex++;
                        break;
                    case CategoryItemList.ClassElementName:
                        Categories = new CategoryItemList(reader);
                        Categories.OrdinalIndex = ordinalIndex++;
                        break;
                    case BatchProcessing.ClassElementName:
                        BatchProcessing = new BatchProcessing(reader);
                        BatchProcessing.OrdinalIndex = ordinalIndex++;
                        break;
                    case DefinedChange.ClassElementName:
                        DefinedChange = new DefinedChange(reader);
                        DefinedChange.OrdinalIndex = ordinalIndex++;
                        break;
                    case DefinedPrinting.ClassElementName:
                        DefinedPrinting = new DefinedPrinting(reader);
                        DefinedPrinting.OrdinalIndex = ordinalIndex++;
                        break;
                    case RecordUserData.ClassElementName:
                        UserData = new RecordUserData(reader);
                        break;
                    default:
                        XmlReadingSupport.SkipCurrentElement(reader);
                        break;
                }
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Writes the record as a RECORD element.
        /// </summary>
        /// <param name="writer">The XmlWriter to write to.</param>
        public void Write(XmlWriter writer)
        {
            writer.WriteStartElement(ClassElementName);

            // All attributes go out before any child element.
            if (ClassId > 0)
                writer.WriteAttributeString("CLASSID", XmlGateConvert.ToString(ClassId));
            if (RecordNumber > 0)
                writer.WriteAttributeString("ID", XmlGateConvert.ToString(RecordNumber));
            if (!Gunid.IsEmpty)
                writer.WriteAttributeString("GUNID", Gunid.ToString());
            if (Reference.IsSet)
                writer.WriteAttributeString("REFERENCE", Reference.ToString());
            if (Name.IsSet)
                writer.WriteAttributeString("NAME", Name.ToString());
            if (IdentifierSettings != null)
                IdentifierSettings.Write(writer);

            RecordEntityList entities = RecordEntityList.GetSortedRecordEntities(MasterRow.Attributes, MasterRow.Relations,
                SlaveRows, Categories, BatchProcessing, DefinedChange, DefinedPrinting);
            entities.Write(writer);

            if (UserData != null)
                UserData.Write(writer);

            writer.WriteEndElement();
        }

        #endregion Read/Write from/to XML
    }
}
