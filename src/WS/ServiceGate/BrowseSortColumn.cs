using System;
using System.Xml;


namespace Velmetia.WS.ServiceGate
{
	/// <summary>
	/// Implements column name and sorting direction.
	/// </summary>
	public sealed class BrowseSortColumn : IXmlEntity
	{
		/// <summary>
		/// Class element name.
		/// </summary>
		internal const string ClassElementName = "sortColumn";


		private string _ColumnName;
		private SortingDirection _Direction;


		/// <summary>
		/// Gets or sets column name for sorting.
		/// </summary>
		public string ColumnName
		{
			get
			{
				return this._ColumnName;
			}
			set
			{
				this._ColumnName = value;
			}
		}


		/// <summary>
		/// Gets or sets direction for sorting.
		/// </summary>
		public SortingDirection Direction
		{
			get
			{
				return this._Direction;
			}
			set
			{
				this._Direction = value;
			}
		}


		/// <summary>
		/// Creates new instance of <see cref="BrowseSortColumn"/> with the specified settings.
		/// </summary>
		/// <param name="columnName">Column name for sorting.</param>
		/// <param name="direction">Direction for sorting.</param>
		public BrowseSortColumn(string columnName, SortingDirection direction)
		{
			this.ColumnName = columnName;
			this.Direction = direction;
		}


		/// <summary>
		/// Creates new instance of <see cref="BrowseSortColumn"/>.
		/// </summary>
		public BrowseSortColumn()
		{
		}


		#region IXmlEntity Members

		/// <summary>
		/// Gets class element name.
		/// </summary>
		/// <returns>Class element name.</returns>
		public string GetClassElementName()
		{
			return ClassElementName;
		}

		/// <summary>
		/// Writes data of current entity.
		/// </summary>
		/// <param name="writer">Xml writer</param>
		public void Write(XmlWriter writer)
		{
			// The direction is always written, so a reader never needs its Ascending fallback for
			// data this method produced.
			writer.WriteStartElement(BrowseSortColumn.ClassElementName);
			writer.WriteAttributeString("columnName", this.ColumnName);
			writer.WriteAttributeString("direction", XmlGateConvert.FromSortingDirection(this.Direction));
			writer.WriteEndElement();
		}

		/// <summary>
		/// Reads data of the current entity.
		/// </summary>
		/// <param name="reader">Xml reader</param>
		public void Read(XmlReader reader)
		{
			// A missing or empty columnName is rejected here, before direction is parsed.
			this.ColumnName = reader.GetAttribute("columnName");
			if (String.IsNullOrEmpty(this.ColumnName)) throw new ServiceGateException("ColumnName for BrowseSortColumn must be set.");

			// A missing direction attribute falls back to Ascending.
			this.Direction = XmlGateConvert.ToSortingDirection(reader.GetAttribute("direction"), SortingDirection.Ascending);

			// Any child content is skipped so the reader ends past this element, as list readers
			// looping on depth expect.
			XmlReadingSupport.SkipCurrentElement(reader);
		}

		#endregion IXmlEntity Members

	}	// class BrowseSortColumn

}	// namespace Velmetia.WS.ServiceGate
