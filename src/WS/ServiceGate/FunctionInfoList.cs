using System;
using System.Xml;


namespace Velmetia.WS.ServiceGate
{
	/// <summary>
	/// Seznam objektů <see cref="FunctionInfo"/>.
	/// </summary>
	public sealed class FunctionInfoList : ServiceGateList<FunctionInfo>
	{
		#region Normalizace

		/// <summary>
		/// The wrapper name for a list of FUNCTIONINFO elements. The list reader does not check the
		/// wrapper name itself; it only walks its children.
		/// </summary>
		internal const string ClassElementName = "FUNCTIONSINFOS";

		/// <summary>
		/// Metoda pro zápis tohoto objektu, včetně celého jeho obsahu, do daného writeru.
		/// Zapsaný blok je blok kompletní: začíná <c>StartElement</c> a končí <c>EndElemnet</c>.
		/// </summary>
		/// <param name="writer"></param>
		public void Write(XmlWriter writer)
		{
			 // Always wraps the items in FUNCTIONSINFOS.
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
			// With a null or empty name the items are written without a wrapper, for embedding
			// under an element the caller owns.
			if (!String.IsNullOrEmpty(classElementName))
				writer.WriteStartElement(classElementName);

			foreach (FunctionInfo functionInfo in this)
				functionInfo.Write(writer);

			if (!String.IsNullOrEmpty(classElementName))
				writer.WriteEndElement();
		}
		#endregion
		#region Konstruktor a Normalizace

		public FunctionInfoList() { }
		internal FunctionInfoList(XmlReader reader)
		{
			// An empty or self-closing wrapper produces an empty list.
			if (XmlReadingSupport.MoveToFirstChildElement(reader))
			{
				// V okamžiku, kdy je výstupním tickem této metody <c>reader.Depth</c> menší než vstupním,
				// pak danou úroveň už reader opustil...
				int depth = reader.Depth;
				while (reader.Depth == depth)
				{
					switch (reader.Name)
					{
						// Each FUNCTIONINFO child becomes one item, in document order.
						case FunctionInfo.ClassElementName: this.Add(new FunctionInfo(reader)); break;
						default: ThrowHelper.UnexpectedElement(reader, "column"); break;
					}
				}
				reader.ReadEndElement();
			}
		}

		#endregion
	}
}
