using System.Xml;

namespace Velmetia.WS.ServiceGate
{
	/// <summary>
	/// Additional info to <see cref="BrowseRowInfo"/>: Specific data row info.
	/// </summary>
	public sealed class BrowseDataRowInfo : IXmlEntity
	{
		internal const string ClassElementName = "dataRow";
		/// <summary> See base. </summary>
		/// <returns></returns>
		public string GetClassElementName()
		{
			return ClassElementName;
		}

		/// <summary> See base. </summary>
		/// <param name="writer"></param>
		public void Write(XmlWriter writer)
		{
			// A data row carries no attributes; the empty element only marks the row kind.
			writer.WriteStartElement(ClassElementName);
			writer.WriteEndElement();  // dataRow
		}


		/// <summary> See base. </summary>
		/// <param name="reader"></param>
		public void Read(XmlReader reader)
		{
			// Any content of the dataRow element is skipped.
			XmlReadingSupport.SkipCurrentElement(reader);
		}


		/// <summary> Plain constructor allowing member initialization. </summary>
		public BrowseDataRowInfo()
		{ }
	}
}
