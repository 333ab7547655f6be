using System;
using System.Xml;


namespace Velmetia.WS.ServiceGate
{
	/// <summary>
	/// Seznam objektů <see cref="BrowseTemplateInfo"/>.
	/// </summary>
	public sealed class BrowseTemplateInfoList : ServiceGateList<BrowseTemplateInfo>
	{
		#region Normalizace

		/// <summary>
		/// The wrapper name for a list of BROWSETEMPLATEINFO elements.
		/// </summary>
		internal const string ClassElementName = "BROWSETEMPLATEINFOS";

		/// <summary>
		/// Metoda pro zápis tohoto objektu, včetně celého jeho obsahu, do daného writeru.
		/// Zapsaný blok je blok kompletní: začíná <c>StartElement</c> a končí <c>EndElemnet</c>.
		/// </summary>
		/// <param name="writer"></param>
		public void Write(XmlWriter writer)
        {
			 // Always wraps the items in BROWSETEMPLATEINFOS.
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
			// A null or empty name writes the items without a wrapper element.
			if (!String.IsNullOrEmpty(classElementName))
				writer.WriteStartElement(classElementName);

			foreach (BrowseTemplateInfo browseTemplateInfo in this)
				browseTemplateInfo.Write(writer);

			if (!String.IsNullOrEmpty(classElementName))
				writer.WriteEndElement();
		}
		#endregion
		#region Konstruktor a Normalizace

		public BrowseTemplateInfoList() { }
		internal BrowseTemplateInfoList(XmlReader reader)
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
						// Matches the literal "BROWSETEMPLATEINFO", so it must agree with the
						// element name that BrowseTemplateInfo.Write emits.
						case "BROWSETEMPLATEINFO": this.Add(new BrowseTemplateInfo(reader)); break;
						default: ThrowHelper.UnexpectedElement(reader, "column"); break;
					}
				}
				reader.ReadEndElement();
			}
		}

		#endregion
	}
}
