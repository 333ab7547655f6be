using System;
using System.Xml;

namespace Velmetia.WS.ServiceGate
{
	/// <summary>
	/// WSG-related list of <see cref="BrowseColumnStyle"/>. It exposes element name <see cref="ClassElementName"/>
	/// for XML serialization and allows item gets by name.
	/// </summary>
	public sealed class BrowseColumnStyleList : ServiceGateList<BrowseColumnStyle>
	{
		#region Internal

		/// <summary>
		/// Name of XML element.
		/// </summary>
		internal const string ClassElementName = "columnStyles";

		/// <summary> Plain constructor allowing member initialization. </summary>
		public BrowseColumnStyleList()
		{

		}
		/// <summary>
		///    Constructs itself from XML.
		/// </summary>
		/// <param name="reader"></param>
		internal BrowseColumnStyleList(XmlReader reader)
		{
			// Without children the list stays empty; only column elements are accepted.
			if (XmlReadingSupport.MoveToFirstChildElement(reader))
			{
				int depth = reader.Depth;
				while (reader.Depth == depth)
				{
					switch (reader.Name)
					{
						case BrowseColumnStyle.ClassElementName:
							this.Add(new BrowseColumnStyle(reader));
							break;

						default:
							ThrowHelper.UnexpectedElement(reader, BrowseColumnStyle.ClassElementName);
							break;
					}
				}
				reader.ReadEndElement();
			}
		}


		public void Write(XmlWriter writer)
		{
			writer.WriteStartElement(ClassElementName);

			foreach (BrowseColumnStyle item in this)
			{
				item.Write(writer);
			}

			writer.WriteEndElement();
		}
		#endregion

		#region GetByName

		private BrowseColumnStyle _GetItemOrThrowException(string columnName)
		{
			int index = this.IndexOf(columnName);
			if (index == -1) throw ThrowHelper.ItemNotInCollection(nameof(BrowseColumnStyle), columnName);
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
			foreach (BrowseColumnStyle item in this)
			{
				// Names match case-insensitively under the invariant culture; with duplicate names
				// the first one wins.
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
		public BrowseColumnStyle this [string columnName]
		{
			get { return this._GetItemOrThrowException(columnName); }
		}
		#endregion GetByName
	}
}
