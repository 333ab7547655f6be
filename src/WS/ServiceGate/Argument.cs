using System.Xml;

namespace Velmetia.WS.ServiceGate
{
	/// <summary>
	/// Named argument value of a filter or report, serialized as "argument" with the value as text.
	/// </summary>
	public sealed class Argument
	{
		/// <summary>
		/// Holds the name of class as it is serialized in XML message.
		/// </summary>
		internal const string ClassElementName = "argument";

		private string _Name;
		/// <summary>
		/// Name of the argument.
		/// </summary>
		public string Name
		{
			get { return _Name; }
			set { _Name = value; }
		}

		private object _Value;
		/// <summary>
		/// Value of the argument. A value read from XML is its text; an empty value reads back as null.
		/// </summary>
		public object Value
		{
			get { return _Value; }
			set { _Value = value; }
		}

		/// <summary>
		/// Creates the argument.
		/// </summary>
		/// <param name="name">Name of the argument.</param>
		/// <param name="value">Value of the argument.</param>
		public Argument(string name, object value)
		{
			Name = name;
			Value = value;
		}

		/// <summary>
		/// Reads an "argument" element; the reader is left past it.
		/// </summary>
		internal Argument(XmlReader reader)
		{
			XmlReadingSupport.CheckElement(reader, ClassElementName);
			Name = reader.GetAttribute("name");
			Value = XmlReadingSupport.ReadText(reader, null);
		}

		/// <summary>
		/// Writes the argument element.
		/// </summary>
		/// <param name="writer">Xml writer</param>
		internal void Write(XmlWriter writer)
		{
			writer.WriteStartElement(ClassElementName);
			writer.WriteAttributeString("name", Name);
			writer.WriteString(XmlGateConvert.ToString(Value));
			writer.WriteEndElement();
		}
	}
}
