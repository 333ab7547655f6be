using System;
using System.Xml;


namespace Velmetia.WS.ServiceGate
{
	/// <summary>
	/// Obsahuje <c>Add(<see cref="EnumerationEntryInfo"/> ...)</c>.
	/// </summary>
	public sealed class EnumerationEntryList : ServiceGateList<EnumerationEntryInfo>
	{
		#region Normalizace

		/// <summary>
		/// The wrapper name that EnumerationInfo's reader matches on to find the entries.
		/// </summary>
		internal const string ClassElementName = "ENUMERATIONENTRIESINFOS";

		/// <summary>
		/// Metoda pro zápis tohoto objektu, včetně celého jeho obsahu, do daného writeru.
		/// Zapsaný blok je blok kompletní: začíná <c>StartElement</c> a končí <c>EndElemnet</c>.
		/// </summary>
		/// <param name="writer"></param>
		public void Write(XmlWriter writer)
		{
			 // Always wraps the entries in ENUMERATIONENTRIESINFOS, which EnumerationInfo needs
			 // when it reads them back.
			 this.Write(writer, ClassElementName);
		}
		/// <summary>
		/// Zapíše vše do daného <see cref="XmlWriter"/>, kódem daného elementu.
		/// Parametr <paramref name="classElementName"/> určuje element.
		/// </summary>
		/// <param name="writer"></param>
		/// <param name="classElementName"></param>
		public void Write(XmlWriter writer, string classElementName)
		{
			// A null or empty name writes the entries bare, with no wrapper.
			if (!String.IsNullOrEmpty(classElementName))
				writer.WriteStartElement(classElementName);

			foreach (EnumerationEntryInfo entryInfo in this)
				entryInfo.Write(writer);

			if (!String.IsNullOrEmpty(classElementName))
				writer.WriteEndElement();
		}
		#endregion
		#region Konstruktor a Normalizace

		/// <summary>
		/// Internal, so outside the library an empty list is obtained through EnumerationInfo
		/// rather than created directly.
		/// </summary>
		internal EnumerationEntryList() { }
		internal EnumerationEntryList(XmlReader reader)
		{
			// An empty or self-closing wrapper gives an empty list.
			if (XmlReadingSupport.MoveToFirstChildElement(reader))
			{
				// V okamžiku, kdy je výstupním tickem této metody <c>reader.Depth</c> menší než vstupním,
				// pak danou úroveň už reader opustil...
				int depth = reader.Depth;
				while (reader.Depth == depth)
				{
					switch (reader.Name)
					{
						// Entries are added in document order, which keeps the order of the
						// written list.
						case EnumerationEntryInfo.ClassElementName: this.Add(new EnumerationEntryInfo(reader)); break;
						default: ThrowHelper.UnexpectedElement(reader, "column"); break;
					}
				}
				reader.ReadEndElement();
			}
		}

		#endregion
	}
}
