using System.Xml;


namespace Velmetia.WS.ServiceGate
{
	/// <summary>
	/// Slouží k definici jednotlivých atributů v parametrickém menu v systému Velmetia.
	/// </summary>
	public sealed class EditStyleInfo
	{
		/// <summary>
		/// Konstructor
		/// </summary>
		public EditStyleInfo() { }

		#region Normalizace

		internal const string ClassElementName = "EDITSTYLEINFO";

		/// <summary>
		/// The reader must be on an EDITSTYLEINFO element. The field initializers have already
		/// created an empty EditMaskInfo and an empty EnumerationInfo before this runs.
		/// </summary>
		internal EditStyleInfo(XmlReader reader)
		{
			this.EditStyleType = XmlGateConvert.ToString(reader.GetAttribute("EditStyleType"));
			this.Name = XmlGateConvert.ToString(reader.GetAttribute("Name"));
			// Child elements replace the initial empty objects. If a child is absent, the empty
			// object created by the field initializer is kept.
			if (XmlReadingSupport.MoveToFirstChildElement(reader))
			{
				int depth = reader.Depth;
				while (reader.Depth == depth)
				{
					switch (reader.Name)
					{
						case EnumerationInfo.ClassElementName: this.EnumerationInfo = new EnumerationInfo(reader); break;
						case EditMaskInfo.ClassElementName: this.EditMaskInfo = new EditMaskInfo(reader); break;
						default: ThrowHelper.UnexpectedElement(reader, "headerStyle", "bodyStyle"); break;
					}
				}
				// Consumes the closing tag, so the caller can continue at the next sibling.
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
			// Attributes come first, before the two child elements.
			writer.WriteStartElement(ClassElementName);

			this.WriteEditStyleInfoAttributes(writer);

			// Both children are always written, relying on the fields being non-null. Empty ones
			// round-trip as empty objects.
			this.EditMaskInfo.Write(writer);
			this.EnumerationInfo.Write(writer);

			writer.WriteEndElement();      // konec bloku Style
		}

		/// <summary>
		/// The caller must have a start element open. Both attributes are always written.
		/// </summary>
		internal void WriteEditStyleInfoAttributes(XmlWriter writer)
		{
			writer.WriteAttributeString("EditStyleType", XmlGateConvert.ToString(this.EditStyleType));
			writer.WriteAttributeString("Name", XmlGateConvert.ToString(this.Name));
		}
		#endregion
		#region Properties

		/// <summary>
		/// The type of the edit style
		/// </summary>
		public string EditStyleType { get; set; }
		/// <summary>
		/// The name of the edit style.
		/// </summary>
		public string Name { get; set; }

		#endregion
		#region EditMackInfo, EnumerationInfo - uchovávají Getry

		/// <summary>
		/// <see cref="EditMaskInfo"/>
		/// </summary>
		public EditMaskInfo EditMaskInfo = new EditMaskInfo();

		/// <summary>
		/// <see cref="EnumerationInfo"/>
		/// </summary>
		public EnumerationInfo EnumerationInfo = new EnumerationInfo();

        #endregion
    }
}
