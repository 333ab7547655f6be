using System.Xml;

namespace Velmetia.WS.ServiceGate
{
	/// <summary>
	/// Filter of browse rows by the values of their attributes, serialized as "rowFilter". Its conditions
	/// are joined by <see cref="Operator"/>.
	/// </summary>
	public sealed class RowFilter
	{
		/// <summary>
		/// Holds the name of class as it is serialized in XML message.
		/// </summary>
		internal const string ClassElementName = "rowFilter";

		private int _ClassId;
		/// <summary>
		/// Class of the filtered rows.
		/// </summary>
		public int ClassId
		{
			get { return _ClassId; }
			set { _ClassId = value; }
		}

		private FilterItemList _FilterItems = new FilterItemList();
		/// <summary>
		/// Conditions of the row filter.
		/// </summary>
		public FilterItemList FilterItems
		{
			get { return _FilterItems; }
		}

		/// <summary>
		/// Operator joining the conditions, And by default.
		/// </summary>
		public LogicalOperator Operator
		{
			get { return _FilterItems.Operator; }
			set { _FilterItems.Operator = value; }
		}

		/// <summary>
		/// Creates an empty row filter for rows of the class <paramref name="classId"/>.
		/// </summary>
		/// <param name="classId">Class id.</param>
		public RowFilter(int classId)
		{
			ClassId = classId;
		}

		/// <summary>
		/// Adds a condition on an attribute of the master rows.
		/// </summary>
		/// <returns>Index of the new condition.</returns>
		public int AddConditionOnAttribute(string attributeName, FilterCondition condition)
		{
			return AddConditionOnAttribute(attributeName, RecordDataRowType.Master, condition);
		}

		/// <summary>
		/// Adds a condition on an attribute of the rows of <paramref name="rowType"/>.
		/// </summary>
		/// <returns>Index of the new condition.</returns>
		public int AddConditionOnAttribute(string attributeName, RecordDataRowType rowType, FilterCondition condition)
		{
			FilterItem item = new FilterItem(0, new AttributeIdentification(ClassId, attributeName, rowType), condition);
			FilterItems.Add(item);
			return FilterItems.IndexOf(item);
		}

		/// <summary>
		/// Reads a "rowFilter" element; the reader is left past it.
		/// </summary>
		internal RowFilter(XmlReader reader)
		{
			XmlReadingSupport.CheckElement(reader, ClassElementName);
			ClassId = XmlGateConvert.ToInt32(reader.GetAttribute("classId"), 0);
			if (XmlReadingSupport.MoveToFirstChildElement(reader))
			{
				int depth = reader.Depth;
				while (reader.Depth == depth)
				{
					switch (reader.Name)
					{
						case FilterItemList.ClassElementName:
							_FilterItems = new FilterItemList(reader);
							break;
						default:
							ThrowHelper.UnexpectedElement(reader, FilterItemList.ClassElementName);
							break;
					}
				}
				reader.ReadEndElement();
			}
		}

		/// <summary>
		/// Writes the rowFilter element.
		/// </summary>
		/// <param name="writer">Xml writer</param>
		internal void Write(XmlWriter writer)
		{
			writer.WriteStartElement(ClassElementName);
			writer.WriteAttributeString("classId", XmlConvert.ToString(ClassId));
			FilterItems.Write(writer);
			writer.WriteEndElement();
		}
	}
}
