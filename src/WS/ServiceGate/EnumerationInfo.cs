using System;
using System.Xml;


namespace Velmetia.WS.ServiceGate
{
	/// <summary>
	/// Slouží k zjištění definice výčtu.
	/// </summary>
	public sealed class EnumerationInfo
	{
		/// <summary>
		/// Konstructor
		/// </summary>
		public EnumerationInfo() { this.EnumerationEntryList = new EnumerationEntryList(); }

		#region Normalizace

		internal const string ClassElementName = "ENUMERATIONINFO";

		/// <summary>
		/// The reader must be on an ENUMERATIONINFO element. The EnumerationEntryList field
		/// initializer still runs here, so the list is non-null even when no entries element
		/// follows.
		/// </summary>
		internal EnumerationInfo(XmlReader reader)
		{
			this.MinLengthInStringDataValues = XmlGateConvert.ToInt32(reader.GetAttribute("MinLengthInStringDataValues"));
			this.Name = XmlGateConvert.ToString(reader.GetAttribute("Name"));
			this.DefaultDataType = XmlGateConvert.ToString(reader.GetAttribute("DefaultDataType"));
			// An absent or empty DefaultViewMode leaves the property at the enum's default value
			// instead of being converted.
			string sDefaultViewMode = XmlGateConvert.ToString(reader.GetAttribute("DefaultViewMode"));
			if (!String.IsNullOrEmpty(sDefaultViewMode))
				this.DefaultViewMode = XmlGateConvert.ToDefaultViewMode(sDefaultViewMode);
			this.SymbolicName = XmlGateConvert.ToString(reader.GetAttribute("SymbolicName"));
			// Child elements are optional. Without them the enumeration keeps its empty entry
			// list.
			if (XmlReadingSupport.MoveToFirstChildElement(reader))
			{
				int depth = reader.Depth;
				while (reader.Depth == depth)
				{
					switch (reader.Name)
					{
						// Replaces the initial empty list with the entries that were read. A
						// second entries element would replace the first.
						case EnumerationEntryList.ClassElementName: this.EnumerationEntryList = new EnumerationEntryList(reader); break;

						default: ThrowHelper.UnexpectedElement(reader, "headerStyle", "bodyStyle"); break;
					}
				}
				// Consumes the closing tag and leaves the reader on the next sibling.
				reader.ReadEndElement();
			}
		}

		/// <summary>
		/// Metoda pro zápis tohoto objektu, včetně celého jeho obsahu, do daného <see cref="XmlWriter"/>.
		/// Zapsaný blok je blok kompletní: začíná <c>StartElement</c> a končí <c>EndElemnet</c>.
		/// </summary>
		/// <param name="writer"></param>
		public void Write(XmlWriter writer)
		{
			// Attributes are written before the entry list, because XmlWriter allows attributes
			// only directly after the start element.
			writer.WriteStartElement(ClassElementName);

			this.WriteEnumerationInfoAttributes(writer);

			// Entries are always written inside their wrapper element, even when the list is
			// empty, which reads back as an empty list.
			this.EnumerationEntryList.Write(writer);

			writer.WriteEndElement();      // konec bloku EnumerationInfo
		}

		internal void WriteEnumerationInfoAttributes(XmlWriter writer)
		{
			writer.WriteAttributeString("MinLengthInStringDataValues", XmlGateConvert.ToString(this.MinLengthInStringDataValues));
			writer.WriteAttributeString("Name", XmlGateConvert.ToString(this.Name));
			writer.WriteAttributeString("DefaultDataType", XmlGateConvert.ToString(this.DefaultDataType));
			// Always written, even when left at its default. The reader then converts it back
			// instead of skipping it.
			writer.WriteAttributeString("DefaultViewMode", XmlGateConvert.FromDefaultViewMode(this.DefaultViewMode));
			writer.WriteAttributeString("SymbolicName", XmlGateConvert.ToString(this.SymbolicName));
		}
		#endregion
		#region Properties

		/// <summary>
		/// Minimální použitá délka textu pro daný výčet.
		/// </summary>
		public int MinLengthInStringDataValues { get; set; }
		/// <summary>
		/// Název výčtu.
		/// </summary>
		public string Name { get; set; }
		/// <summary>
		/// Výchozí datový typ výčtu.
		/// </summary>
		public string DefaultDataType { get; set; }
		/// <summary>
		/// Výchozí režim zobrazení výčtu.
		/// </summary>
		public EditStyleViewMode DefaultViewMode { get; set; }
		/// <summary>
		/// Unikátní identifikátor výčtu.
		/// </summary>
		public string SymbolicName { get; set; }
		#endregion
		#region EnumerationEntryList

		/// <summary>
		/// <see cref="EnumerationEntryList"/>
		/// </summary>
		public EnumerationEntryList EnumerationEntryList = new EnumerationEntryList();

        #endregion
    }
}
