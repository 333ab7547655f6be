using System.Xml;

namespace Velmetia.WS.ServiceGate
{
	/// <summary>
	/// Inline definition of a report to print, serialized as "reportDefinition"; an alternative to
	/// <see cref="PrintRequest.ReportId"/>.
	/// </summary>
	public sealed class ReportDefinition
	{
		/// <summary>
		/// Holds the name of class as it is serialized in XML message.
		/// </summary>
		internal const string ClassElementName = "reportDefinition";

		private ReportType _Type;
		/// <summary>
		/// Type of the report.
		/// </summary>
		public ReportType Type
		{
			get { return _Type; }
			set { _Type = value; }
		}

		private string _Name;
		/// <summary>
		/// Name of the report.
		/// </summary>
		public string Name
		{
			get { return _Name; }
			set { _Name = value; }
		}

		private string _Content;
		/// <summary>
		/// The report definition itself (its layout), written as the text of the "content" element.
		/// </summary>
		public string Content
		{
			get { return _Content; }
			set { _Content = value; }
		}

		/// <summary>
		/// Creates an empty definition.
		/// </summary>
		public ReportDefinition()
		{
		}

		/// <summary>
		/// Creates a definition.
		/// </summary>
		/// <param name="type">Type of the report.</param>
		/// <param name="name">Name of the report.</param>
		/// <param name="content">The report definition.</param>
		public ReportDefinition(ReportType type, string name, string content)
		{
			Type = type;
			Name = name;
			Content = content;
		}

		/// <summary>
		/// Reads a "reportDefinition" element; the reader is left past it.
		/// </summary>
		internal ReportDefinition(XmlReader reader)
		{
			XmlReadingSupport.CheckElement(reader, ClassElementName);
			Type = XmlGateConvert.ToReportType(reader.GetAttribute("type"));
			Name = reader.GetAttribute("name");
			if (XmlReadingSupport.MoveToFirstChildElement(reader))
			{
				int depth = reader.Depth;
				while (reader.Depth == depth)
				{
					switch (reader.Name)
					{
						case "content":
							Content = XmlReadingSupport.ReadText(reader, null);
							break;
						default:
							ThrowHelper.UnexpectedElement(reader, "content");
							break;
					}
				}
				reader.ReadEndElement();
			}
		}

		/// <summary>
		/// Writes the reportDefinition element.
		/// </summary>
		/// <param name="writer">Xml writer</param>
		internal void Write(XmlWriter writer)
		{
			writer.WriteStartElement(ClassElementName);
			writer.WriteAttributeString("type", XmlGateConvert.FromReportType(Type));
			if (Name != null) writer.WriteAttributeString("name", Name);
			if (Content != null) writer.WriteElementString("content", Content);
			writer.WriteEndElement();
		}
	}
}
