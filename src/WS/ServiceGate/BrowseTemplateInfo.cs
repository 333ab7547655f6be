using System;
using System.Xml;

namespace Velmetia.WS.ServiceGate
{
    /// <summary>
    /// <see cref="BrowseTemplateInfo"/> 
    /// </summary>
    public sealed class BrowseTemplateInfo
    {
        /// <summary>
        /// <see cref="BrowseTemplateInfo"/> element name
        /// </summary>
        internal const string ClassElementName = "BROWSETEMPLATEINFO";

        /// <summary>
        /// <see cref="BrowseColumnInfoList"/> list
        /// </summary>
        public BrowseColumnInfoList BrowseColumnInfoList = new BrowseColumnInfoList();

        /// <summary>
        /// Object constructor
        /// </summary>
        public BrowseTemplateInfo()
        {

        }
        /// <summary>
        /// Konstruktor objektu načítající svoje data z XML reader
        /// </summary>
        /// <param name="reader">XML reader</param>
        internal BrowseTemplateInfo(XmlReader reader)
        {

            // Attributes are read before moving to the child elements, while the reader still sits
            // on the start tag; after the move they are no longer reachable.
            this.Typ = XmlGateConvert.ToString(reader.GetAttribute("Typ"));
            this.DefaultFilter = XmlGateConvert.ToInt32(reader.GetAttribute("DefaultFilter"));
            this.Priznak_ie = XmlGateConvert.ToString(reader.GetAttribute("Priznak_ie"));
            this.Ext_appl = XmlGateConvert.ToString(reader.GetAttribute("Ext_appl"));
            this.TemplateNumber = XmlGateConvert.ToInt32(reader.GetAttribute("TemplateNumber"));
            // The single Name attribute carries the names in all languages; the converter splits
            // it into a list, and Name and GetName read from that list.
            this.LocalizedNames = XmlGateConvert.ToLocalizedTexts(reader.GetAttribute("Name"));

            if (XmlReadingSupport.MoveToFirstChildElement(reader))
            {
                // Depth of the first child; the loop stops once the reader leaves this level, at
                // the parent's end tag.
                int level = reader.Depth;
                while (reader.Depth == level)
                {
                    switch (reader.Name)
                    {
                        // Only columnsInfo is accepted here; any other child element raises an
                        // error instead of being skipped.
                        case "columnsInfo":
                            this.BrowseColumnInfoList = new BrowseColumnInfoList(reader);
                            break;
                        default:
                            ThrowHelper.UnexpectedElement(reader, "headerStyle", "bodyStyle");
                            break;
                    }
                }
                // Consumes this element's end tag so the caller's reader continues after
                // BROWSETEMPLATEINFO.
                reader.ReadEndElement();
            }

        }
        /// <summary>
        /// Writes items XML presentation to an XmlWriter
        /// </summary>
        /// <param name="writer">Target XML writer</param>
        public void Write(XmlWriter writer)
        {
            writer.WriteStartElement(BrowseTemplateInfo.ClassElementName);
            // Attributes must be written right after the start element and before any child
            // content.
            this.WriteBrowseTemplateInfoAttributes(writer);
            this.BrowseColumnInfoList.Write(writer);
            writer.WriteEndElement();
        }
        internal void WriteBrowseTemplateInfoAttributes(System.Xml.XmlWriter writer)
        {
            writer.WriteAttributeString("Typ", XmlGateConvert.ToString(this.Typ));
            writer.WriteAttributeString("DefaultFilter", XmlGateConvert.ToString(this.DefaultFilter));
            writer.WriteAttributeString("Priznak_ie", XmlGateConvert.ToString(this.Priznak_ie));
            writer.WriteAttributeString("Ext_appl", XmlGateConvert.ToString(this.Ext_appl));
            writer.WriteAttributeString("TemplateNumber", XmlGateConvert.ToString(this.TemplateNumber));
            // Writes the whole name list back into one attribute, the reverse of the read in the
            // constructor.
            writer.WriteAttributeString("Name", XmlGateConvert.ToString(this.LocalizedNames));

        }

        /// <summary>
        /// Číslo šablony
        /// </summary>
        public int TemplateNumber { get; set; }
        /// <summary>
        /// Typ
        /// </summary>
        public string Typ { get; set; }
        /// <summary>
        /// Jméno šablony
        /// </summary>
        public string Name { get { return this.LocalizedNames?.DefaultText; } }
        /// <summary>
        /// Jméno šablony v daném jazyku
        /// </summary>
        /// <param name="langId"></param>
        /// <returns></returns>
        public string GetName(string langId)
        {
            // Returns an empty string both when no names are set and when the language is missing.
            return this.LocalizedNames?.GetText(langId) ?? string.Empty;
        }
        /// <summary>
        /// Jméno šablony v jednotlivých jazycích
        /// </summary>
        public LocalizedTextInfoList LocalizedNames { get; set; }
        /// <summary>
        /// Default filtrableSideInfo number
        /// </summary>
        public int DefaultFilter { get; set; }
        /// <summary>
        /// Priznak_ie
        /// </summary>
        public string Priznak_ie { get; set; }
        /// <summary>
        /// Příznak externí aplikace
        /// </summary>
        public string Ext_appl { get; set; }
    }
}
