using System;
using System.Xml;


namespace Velmetia.WS.ServiceGate
{
	/// <summary>
	/// Informace o definici jednotlivé položky výčtu v systému VELMETIA.
	/// </summary>
	public sealed class EnumerationEntryInfo
	{
		#region Normalizace

		internal const string ClassElementName = "ENUMERATIONENTRYINFO";

		/// <summary>
		/// Metoda pro zápis tohoto objektu, včetně celého jeho obsahu, do daného <see cref="XmlWriter"/>.
		/// Zapsaný blok je blok kompletní: začíná <c>StartElement</c> a končí <c>EndElemnet</c>.
		/// <para/>
		/// Je volána z <see cref="EnumerationEntryList.Write(XmlWriter, string)"/>.
		/// </summary>
		/// <param name="writer">Writer, kam se zapíše aktuální instance</param>
		public void Write(XmlWriter writer)
		{
			writer.WriteStartElement(ClassElementName);

			this.WriteEnumerationEntryAttributes(writer);

			writer.WriteEndElement();      // konec bloku EnumerationEntry
		}

		/// <summary>
		/// Konstructor
		/// </summary>
		public EnumerationEntryInfo() { }

		/// <summary>
		/// The reader must be on an ENUMERATIONENTRYINFO element. All values come from its
		/// attributes.
		/// </summary>
		internal EnumerationEntryInfo(XmlReader reader)
		{
			this.DataValue = XmlGateConvert.ToString(reader.GetAttribute("DataValue"));
			// "DisplayValue" carries every language variant in one attribute, converted into a
			// LocalizedTextInfoList.
			this.LocalizedDisplayValues = XmlGateConvert.ToLocalizedTexts(reader.GetAttribute("DisplayValue"));
            this.SymbolicName = XmlGateConvert.ToString(reader.GetAttribute("SymbolicName"));
            this.Icon = XmlGateConvert.ToString(reader.GetAttribute("Icon"));
            this.IsValid = XmlGateConvert.ToBoolean(reader.GetAttribute("IsValid"));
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
				// Consumes the closing tag, so the list's loop continues at the next entry.
				reader.ReadEndElement();
			}
		}

		/// <summary>
		/// Attribute names must match those read in the constructor for a round trip. The caller
		/// must have a start element open.
		/// </summary>
		internal void WriteEnumerationEntryAttributes(XmlWriter writer)
        {
            writer.WriteAttributeString("DataValue", XmlGateConvert.ToString(this.DataValue));
			writer.WriteAttributeString("DisplayValue", XmlGateConvert.ToString(this.LocalizedDisplayValues));
			writer.WriteAttributeString("SymbolicName", XmlGateConvert.ToString(this.SymbolicName));
			writer.WriteAttributeString("IsValid", XmlGateConvert.ToString(this.IsValid));
            writer.WriteAttributeString("Icon", XmlGateConvert.ToString(this.Icon));
        }
		#endregion
		#region Properties

		/// <summary>
		/// Uchovává datovou hodnotu jedné mutace položky výčtu. Jednoznačný identifikátor.
		/// </summary>
		public string DataValue { get; set; }

		/// <summary>
		/// Metoda vrací text výčtové hodnoty objektu v dané národní verzi.
		/// Pokud lokalizované hodnoty nejsou k dispozici, vrací prázdný string.
		/// </summary>
		/// <param name="langId"></param>
		/// <returns></returns>
		public string GetDisplayValue(string langId)
        {
            // Empty string, never null, when no localized values exist or none is found for the
            // language.
            return this.LocalizedDisplayValues?.GetText(langId) ?? String.Empty;
        }

        /// <summary>
        /// Zobrazovaná hodnota položky výčtu v defaultním jazyce.
        /// </summary>
        public string DisplayValue { get { return this.LocalizedDisplayValues?.DefaultText; } }

        /// <summary>
        /// Množina lokalizovaných zobrazovaných hodnot: obsahuje pro svou množinu klíčů (=jazyky) jejich jednotlivé texty.
        /// </summary>
        public LocalizedTextInfoList LocalizedDisplayValues { get; set; }
        /// <summary>
        /// Uchovává název bitmapy, která se zobrazuje ve výčtu v kombu boxu.
        /// </summary>
        public string Icon { get; set; }
        /// <summary>
        /// Určuje, zdali je hodnota platná.
        /// </summary>
        public bool IsValid { get; set; }
        /// <summary>
        /// Symbolické jméno hodnoty.
        /// </summary>
        public string SymbolicName { get; set; }
        #endregion
    }
}
