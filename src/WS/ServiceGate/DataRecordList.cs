using System;
using System.Collections.Generic;
using System.Xml;

namespace Velmetia.WS.ServiceGate
{
    /// <summary>
    /// Represents a list of <see cref="DataRecord"/> instances.
    /// </summary>
    public sealed class DataRecordList : ServiceGateList<DataRecord>
    {
        /// <summary>
        /// Wrapper element name used by the reader constructor that takes no name.
        /// </summary>
        internal const string ClassElementName = "RECORDS";

        /// <summary>
        /// Raised for each child element that is not a RECORD while reading.
        /// </summary>
        internal EventHandler<NonRecordElementReadEventArgs> OnNonRecordElementEvent;

        /// <summary>
        /// Creates a new empty list.
        /// </summary>
        public DataRecordList() { }

        /// <summary>
        /// Creates a new list with the given records.
        /// </summary>
        public DataRecordList(IEnumerable<DataRecord> records) : base(records) { }

        /// <summary>
        /// Reads a RECORDS element; the reader is left after it.
        /// </summary>
        internal DataRecordList(XmlReader reader)
            : this(reader, ClassElementName)
        {
        }

        /// <summary>
        /// Reads the RECORD children of the element with the given name; the reader is left after it.
        /// </summary>
        internal DataRecordList(XmlReader reader, string classElementName)
        {
            XmlReadingSupport.CheckElement(reader, classElementName);
            if (XmlReadingSupport.MoveToFirstChildElement(reader))
                AddRangeFromReader(reader);
        }

        /// <summary>
        /// Reads the reader's current element and its following siblings, then consumes the
        /// parent's end tag. RECORD elements are added; any other element is handed to
        /// <see cref="OnNonRecordElementEvent"/>, and skipped if no handler moved the reader past it.
        /// </summary>
        internal void AddRangeFromReader(XmlReader reader)
        {
            int depth = reader.Depth;
            while (reader.Depth == depth)
            {
                if (reader.NodeType == XmlNodeType.Element && reader.Name == DataRecord.ClassElementName)
                {
                    Add(new DataRecord(reader));
                    continue;
                }
                if (OnNonRecordElementEvent != null)
                {
                    string name = reader.Name;
                    IXmlLineInfo lineInfo = reader as IXmlLineInfo;
                    bool hasLineInfo = lineInfo != null && lineInfo.HasLineInfo();
                    int line = hasLineInfo ? lineInfo.LineNumber : 0;
                    int position = hasLineInfo ? lineInfo.LinePosition : 0;

                    OnNonRecordElementEvent(this, new NonRecordElementReadEventArgs(reader));

                    bool notMoved = reader.NodeType == XmlNodeType.Element && reader.Depth == depth && reader.Name == name
                        && (!hasLineInfo || (lineInfo.LineNumber == line && lineInfo.LinePosition == position));
                    if (notMoved)
                        XmlReadingSupport.SkipCurrentElement(reader);
                }
                else
                {
                    XmlReadingSupport.SkipCurrentElement(reader);
                }
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Writes the records as RECORD elements, with no wrapper element.
        /// </summary>
        public void Write(XmlWriter writer)
        {
            Write(writer, null);
        }

        /// <summary>
        /// Writes the records inside an element with the given name; a null or empty name
        /// writes no wrapper element.
        /// </summary>
        public void Write(XmlWriter writer, string classElementName)
        {
            if (!string.IsNullOrEmpty(classElementName)) writer.WriteStartElement(classElementName);

            foreach (DataRecord record in this) record.Write(writer);

            if (!string.IsNullOrEmpty(classElementName)) writer.WriteEndElement();
        }
    }
}
