/*
 * Reads and writes an audit log as nested XML: an "auditlog" element with id and state attributes,
 * holding an optional "entries" list of "entry" elements. Each entry carries id, when, severity
 * and level attributes and "text" and "RECORD" children. Each reader constructor checks that the
 * reader is on its own element and reads its attributes. It then loops over the child elements at
 * the first child's depth, sends each known name to the matching reader, and finally consumes its
 * end tag. Each Write method emits the same element names and nesting that the readers accept.
 */
using System;
using System.Linq;
using System.Xml;

namespace Velmetia.WS.ServiceGate
{
    /// <summary>
    /// Výpis záznamů Auditlogu pro jednu accountingEntry
    /// </summary>
    public sealed class Auditlog
    {
        /// <summary>
        /// Element name checked by the reader constructor and emitted by Write.
        /// </summary>
        internal const string ClassElementName = "auditlog";

        /// <summary>
        /// Vrací seznam položek jednoho Auditlogu
        /// </summary>
        public AuditlogEntryList Entries { get; set; }

        /// <summary>
        /// ID auditlogu
        /// </summary>
        public int AuditlogId { get; set; }

        /// <summary>
        /// Stav auditlogu
        /// </summary>
        public AuditlogState State { get; set; }

        /// <summary>
        /// When Entries is null, no "entries" child is written, and reading that output back leaves
        /// Entries null.
        /// </summary>
        internal void Write(System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement(ClassElementName);
            writer.WriteAttributeString("id", XmlGateConvert.ToString(this.AuditlogId));
            writer.WriteAttributeString("state", XmlGateConvert.FromAuditlogState(this.State));
            this.Entries?.Write(writer);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Auditlog"/> class.
        /// </summary>
        public Auditlog()
        { }

        /// <summary>
        /// Expects the reader to be positioned on the "auditlog" start element.
        /// </summary>
        internal Auditlog(System.Xml.XmlReader reader)
        {
            XmlReadingSupport.CheckElement(reader, ClassElementName);
            this.AuditlogId = XmlGateConvert.ToInt32(reader.GetAttribute("id"));
            this.State = XmlGateConvert.ToAuditlogState(reader.GetAttribute("state"));
            // Only when a first child element is found are the loop and the closing ReadEndElement
            // run.
            if (XmlReadingSupport.MoveToFirstChildElement(reader))
            {
                // The loop runs while the reader stays at sibling level. Each child reader must
                // advance past its own element. When the parent's end tag is reached, its depth is
                // one less, which ends the loop.
                int depth = reader.Depth;
                while (reader.Depth == depth)
                {
                    switch (reader.Name)
                    {
                        // A second "entries" element replaces the first one instead of merging
                        // with it.
                        case AuditlogEntryList.ClassElementName: this.Entries = new AuditlogEntryList(reader); break;

                        default:
                            // Any other child name is passed to ThrowHelper.UnexpectedElement
                            // together with the one name accepted here.
                            ThrowHelper.UnexpectedElement(reader, AuditlogEntryList.ClassElementName);
                            break;
                    }
                }
                // Consumes the "auditlog" end tag so that the caller's loop lands on the next
                // sibling.
                reader.ReadEndElement();
            }
        }
    }
    /// <summary>
    /// Seznam chybových záznamů auditlogu
    /// </summary>
    public sealed class AuditlogEntryList : ServiceGateList<AuditlogEntry>
    {
        internal const string ClassElementName = "entries";

        /// <summary>
        /// Initializes a new instance of the <see cref="AuditlogEntryList"/> class.
        /// </summary>
        public AuditlogEntryList() { }

        internal AuditlogEntryList(System.Xml.XmlReader reader)
        {
            XmlReadingSupport.CheckElement(reader, ClassElementName);
            if (XmlReadingSupport.MoveToFirstChildElement(reader))
            {
                int depth = reader.Depth;
                while (reader.Depth == depth)
                {
                    switch (reader.Name)
                    {
                        // Entries are appended in document order.
                        case AuditlogEntry.ClassElementName: base.Add(new AuditlogEntry(reader)); break;

                        default:
                            ThrowHelper.UnexpectedElement(reader, AuditlogEntry.ClassElementName);
                            break;
                    }
                }
                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// The "entries" element is written even for an empty list.
        /// </summary>
        internal void Write(System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement(ClassElementName);
            foreach (var item in this)
                item.Write(writer);
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// AuditlogEntry
    /// </summary>
    public sealed class AuditlogEntry
    {
        internal const string ClassElementName = "entry";

        /// <summary>
        /// Kategorie chybového hlášení auditlogu
        /// </summary>
        public AuditlogEntryLevel Level { get; set; }

        /// <summary>
        /// Datum a čas vzniku chybového hlášení
        /// </summary>
        public DateTime When { get; set; }

        /// <summary>
        /// Slouží pro přenos informací o chybovém stavu
        /// </summary>
        public DataRecord ReferencedRecord { get; set; }

        /// <summary>
        /// Chybové hlášení auditlogu
        /// </summary>
        public string Message
        {
            // The getter filters the stored text through Strings.RemoveInvalidXmlChars on every
            // read, while _Message keeps the raw value. Write goes through this getter, so it
            // emits the filtered text.
            get => this._RemoveInvalidXmlChars(this._Message);
            set => this._Message = value;
        }
        private string _Message;

        /// <summary>
        /// Závažnost chybového hlášení
        /// </summary>
        public AuditlogEntrySeverity Severity { get; set; }

        /// <summary>
        /// ID auditlog záznamu
        /// </summary>
        public int AuditlogEntryId { get; set; }


        /// <summary>
        /// Initializes a new instance of the <see cref="AuditlogEntry"/> class.
        /// </summary>
        public AuditlogEntry()
        { }

        internal AuditlogEntry(System.Xml.XmlReader reader)
        {
            XmlReadingSupport.CheckElement(reader, ClassElementName);
            // All attributes are read first, while the reader is still on the "entry" element and
            // before it moves into the children.
            this.AuditlogEntryId = XmlGateConvert.ToInt32(reader.GetAttribute("id"));
            this.When = XmlGateConvert.ToDateTime(reader.GetAttribute("when"));
            this.Severity = XmlGateConvert.ToAuditlogEntrySeverity(reader.GetAttribute("severity"));
            this.Level = XmlGateConvert.ToAuditlogEntryLevel(reader.GetAttribute("level"));
            if (XmlReadingSupport.MoveToFirstChildElement(reader))
            {
                int depth = reader.Depth;
                while (reader.Depth == depth)
                {
                    switch (reader.Name)
                    {
                        // ReadElementContentAsString moves past the "text" end tag, which keeps
                        // the depth loop on the next sibling. A repeated "text" keeps only the
                        // last value.
                        case "text": this.Message = reader.ReadElementContentAsString(); break;

                        // A repeated "RECORD" element likewise replaces the earlier one.
                        case "RECORD": this.ReferencedRecord = new DataRecord(reader); break;

                        default:
                            ThrowHelper.UnexpectedElement(reader, "text", "RECORD");
                            break;
                    }
                }
                reader.ReadEndElement();
            }
        }

        internal void Write(System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement(ClassElementName);
            writer.WriteAttributeString("id", XmlGateConvert.ToString(this.AuditlogEntryId));
            writer.WriteAttributeString("when", XmlGateConvert.ToString(this.When));
            writer.WriteAttributeString("severity", XmlGateConvert.FromAuditlogEntrySeverity(this.Severity));
            writer.WriteAttributeString("level", XmlGateConvert.FromAuditlogEntryLevel(this.Level));
            // The "text" element is written every time, while "RECORD" is written only when
            // ReferencedRecord is set.
            writer.WriteElementString("text", this.Message);
            if (this.ReferencedRecord != null)
                this.ReferencedRecord.Write(writer);
            writer.WriteEndElement();
        }

        private string _RemoveInvalidXmlChars(string text)
        {
            return Strings.RemoveInvalidXmlChars(text);
        }
    }
}
