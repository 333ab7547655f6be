using System;
using System.Xml;

namespace Velmetia.WS.ServiceGate
{
	/// <summary>
	/// A list of <see cref="BrowseColumnInfo"/> which allows also retrieving by name.
	/// </summary>
	public sealed class BrowseColumnInfoList : ServiceGateList<BrowseColumnInfo>
	{
		/// <summary>
		/// Name of XML element.
		/// </summary>
		internal const string ClassElementName = "columnsInfo";

		/// <summary> Plain constructor allowing member initialization. </summary>
		public BrowseColumnInfoList()
		{
		}
		/// <summary>
		/// Reads itself from XML.
		/// </summary>
		/// <param name="reader"></param>
		internal BrowseColumnInfoList(XmlReader reader)
		{
			// Without children the list stays empty; only column elements are accepted.
			if (XmlReadingSupport.MoveToFirstChildElement(reader))
			{
				int depth = reader.Depth;
				while (reader.Depth == depth)
				{
					switch (reader.Name)
					{
						case BrowseColumnInfo.ClassElementName:
							this.Add(new BrowseColumnInfo(reader));
							break;

						default:
							ThrowHelper.UnexpectedElement(reader, BrowseColumnInfo.ClassElementName);
							break;
					}
				}
				reader.ReadEndElement();
			}
		}


		/// <summary>
		/// Writes itself to XML.
		/// </summary>
		/// <param name="writer"></param>
		public void Write(XmlWriter writer)
		{
			writer.WriteStartElement(ClassElementName);

			foreach (BrowseColumnInfo item in this)
			{
				item.Write(writer);
			}

			writer.WriteEndElement();
		}

		#region Gets

		/// <summary>
		/// Throws instead of returning null when no column matches.
		/// </summary>
		private BrowseColumnInfo _GetItemOrThrowException(string columnName)
		{
			int index = this.IndexOf(columnName);
			if (index == -1) throw ThrowHelper.ItemNotInCollection(nameof(BrowseColumnInfo), columnName);
			return this[index];
		}

		/// <summary>
		/// Gets IndexOf.
		/// </summary>
		/// <param name="columnName">A <see cref="System.String"/> value that specifies the name of an item in
		/// the collection.</param>
		/// <returns>The positional index of the item from the collection where the specified value is stored.
		/// </returns>
		public int IndexOf(string columnName)
		{
			foreach (BrowseColumnInfo item in this)
			{
				// Names match case-insensitively under the invariant culture; with duplicate names
				// the first one wins. The second lookup by item searches the list again.
				if(string.Equals(item.ColumnName, columnName, StringComparison.InvariantCultureIgnoreCase))
					return this.IndexOf(item);
			}
			return -1;
		}

		/// <summary>
		/// Gets or sets an item in the collection that is stored with a specified 
		/// value as its key value.
		/// </summary>
		/// <value>The item in the collection that is stored with the specified key value.</value>
		public BrowseColumnInfo this [string columnName]
		{
			get { return this._GetItemOrThrowException(columnName); }
		}
		#endregion GetByName

	} // class BrowseColumnInfoList
} // namespace Velmetia.WS.ServiceGate
