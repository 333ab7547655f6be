using System.Xml;

namespace Velmetia.WS.ServiceGate
{
	/// <summary>
	/// List of <see cref="Argument"/>, serialized as "arguments". Base of <see cref="FilterArgumentList"/>
	/// and <see cref="ReportArgumentList"/>.
	/// </summary>
	public abstract class ArgumentList : ServiceGateList<Argument>
	{
		/// <summary>
		/// Holds the name of class as it is serialized in XML message.
		/// </summary>
		internal const string ClassElementName = "arguments";

		/// <summary>
		/// Creates an empty list.
		/// </summary>
		protected ArgumentList()
		{
		}

		/// <summary>
		/// Reads "argument" children of an "arguments" element; any other child throws. The reader
		/// is left past the element.
		/// </summary>
		internal void Read(XmlReader reader)
		{
			XmlReadingSupport.CheckElement(reader, ClassElementName);
			if (XmlReadingSupport.MoveToFirstChildElement(reader))
			{
				int depth = reader.Depth;
				while (reader.Depth == depth)
				{
					switch (reader.Name)
					{
						case Argument.ClassElementName:
							Add(new Argument(reader));
							break;
						default:
							ThrowHelper.UnexpectedElement(reader, Argument.ClassElementName);
							break;
					}
				}
				reader.ReadEndElement();
			}
		}

		/// <summary>
		/// Writes the arguments element.
		/// </summary>
		/// <param name="writer">Xml writer</param>
		internal void Write(XmlWriter writer)
		{
			writer.WriteStartElement(ClassElementName);
			foreach (Argument argument in this)
				argument.Write(writer);
			writer.WriteEndElement();
		}
	}
}
