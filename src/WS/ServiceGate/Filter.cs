using System.Xml;

namespace Velmetia.WS.ServiceGate
{
	/// <summary>
	/// Filter selecting records, serialized as "FILTER". Its conditions are held by <see cref="Definition"/>.
	/// </summary>
	public sealed class Filter
	{
		/// <summary>
		/// Holds the name of class as it is serialized in XML message.
		/// </summary>
		internal const string ClassElementName = "FILTER";

		private FilterDefinition _Definition;
		/// <summary>
		/// Definition of the filter: its entities and conditions.
		/// </summary>
		public FilterDefinition Definition
		{
			get { return _Definition; }
			set { _Definition = value; }
		}

		/// <summary>
		/// Creates a filter on records of the class <paramref name="classId"/>.
		/// </summary>
		/// <param name="classId">Class id of the root entity.</param>
		public Filter(int classId)
			: this(new FilterDefinition(classId))
		{
		}

		/// <summary>
		/// Creates a filter with the given definition.
		/// </summary>
		/// <param name="definition">Definition of the filter.</param>
		public Filter(FilterDefinition definition)
		{
			Definition = definition;
		}

		/// <summary>
		/// Reads a "FILTER" element; the reader is left past it. A FILTER without a definition
		/// leaves <see cref="Definition"/> null.
		/// </summary>
		internal Filter(XmlReader reader)
		{
			XmlReadingSupport.CheckElement(reader, ClassElementName);
			if (XmlReadingSupport.MoveToFirstChildElement(reader))
			{
				int depth = reader.Depth;
				while (reader.Depth == depth)
				{
					switch (reader.Name)
					{
						case FilterDefinition.ClassElementName:
							Definition = new FilterDefinition(reader);
							break;
						default:
							ThrowHelper.UnexpectedElement(reader, FilterDefinition.ClassElementName);
							break;
					}
				}
				reader.ReadEndElement();
			}
		}

		/// <summary>
		/// Writes the FILTER element.
		/// </summary>
		/// <param name="writer">Xml writer</param>
		internal void Write(XmlWriter writer)
		{
			writer.WriteStartElement(ClassElementName);
			if (Definition != null) Definition.Write(writer);
			writer.WriteEndElement();
		}
	}
}
