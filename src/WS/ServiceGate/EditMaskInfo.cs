using System.Xml;


namespace Velmetia.WS.ServiceGate
{
	/// <summary>
	/// Popis definující masku, která popisuje způsob zobrazení databázové informace pro uživatele.
	/// Maskou se upravuje jak, ukládaná tak i zobrazovaná informace.
	/// </summary>
	public sealed class EditMaskInfo
	{
		/// <summary>
		///  Constructor
		/// </summary>
		public EditMaskInfo() { }

		#region Normalizace

		internal const string ClassElementName = "EDITMASKINFO";

		internal EditMaskInfo(XmlReader reader)
		{
			// The reader must be on an EDITMASKINFO element. Only its two attributes carry data.
			this.Name = XmlGateConvert.ToString(reader.GetAttribute("Name"));
			this.Value = XmlGateConvert.ToString(reader.GetAttribute("Value"));
			// Children are not expected. Any child element that is present goes to
			// ThrowHelper.UnexpectedElement.
			if (XmlReadingSupport.MoveToFirstChildElement(reader))
			{
				int depth = reader.Depth;
				while (reader.Depth == depth)
				{
					switch (reader.Name)
					{
						default: ThrowHelper.UnexpectedElement(reader, "headerStyle", "bodyStyle"); break;
					}
				}
				// Consumes the closing tag when the element had content, leaving the reader on the
				// next sibling.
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
            // Uses the same element name that EditStyleInfo's reader matches on.
            writer.WriteStartElement(ClassElementName);

            this.WriteEditMaskInfoAttributes(writer);

            writer.WriteEndElement();      // konec bloku EditMaskInfo
        }

        /// <summary>
        /// The caller must have a start element open. Name and Value are always written.
        /// </summary>
        internal void WriteEditMaskInfoAttributes(XmlWriter writer)
        {
            writer.WriteAttributeString("Name", XmlGateConvert.ToString(this.Name));
            writer.WriteAttributeString("Value", XmlGateConvert.ToString(this.Value));
        }
        #endregion
        #region Properties

        /// <summary>
		/// Hodnota masky (editační vzor) v textové podobě.
		/// </summary>
		public string Value { get; set; }
        /// <summary>
		/// Jméno masky.
		/// </summary>
        public string Name { get; set; }

        #endregion
    }
}
