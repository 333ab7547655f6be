using System;
using System.Xml;

namespace Velmetia.WS.ServiceGate
{
	/// <summary>
	/// Describes both data and group rows.
	/// </summary>
	public class BrowseRowInfo : IXmlEntity
	{
		internal const string ClassElementName = "rowInfo";

		#region ctors

		/// <summary> See base. </summary>
		/// <param name="dataRowInfo"></param>
		public BrowseRowInfo(BrowseDataRowInfo dataRowInfo)
		{
			this.DataRow = dataRowInfo;
		}

		/// <summary> See base. </summary>
		/// <param name="groupRowInfo"></param>
		public BrowseRowInfo(BrowseGroupRowInfo groupRowInfo)
		{
			this.GroupRow = groupRowInfo;
		}

		/// <summary> Plain constructor allowing member initialization. </summary>
		public BrowseRowInfo() { }

		#endregion ctors


		/// <summary>
		/// Contains info about data row. If this property is set <see cref="RowType"/> returns
		/// <see cref="BrowseRowType.DataRow"/>.
		/// </summary>
		public BrowseDataRowInfo DataRow
		{
			get { return _DataRow; }
			set 
			{
				// Setting one row kind clears the other, so at most one is ever set.
				this._GroupRow = null;
				_DataRow = value;
			}
		}
		BrowseDataRowInfo _DataRow;


		/// <summary>
		/// Contains info about group row. If this property is set <see cref="RowType"/> returns
		/// <see cref="BrowseRowType.GroupRow"/>.
		/// </summary>
		/// <remarks>
		/// Note that as this property signifies that this is a group row. So it overwrites <see cref="DataRow"/>
		/// to be null, which is likely to be. But if it isn't null, <see cref="DataRow"/> is disposed. It means
		/// that you cannot set row types altenately.
		/// </remarks>
		public BrowseGroupRowInfo GroupRow 
		{
			get { return this._GroupRow; }
			set 
			{
				this._DataRow = null;
				this._GroupRow = value;
			}
		}
		BrowseGroupRowInfo _GroupRow;


		/// <summary>
		/// A type of row. Returning this value depends on <see cref="DataRow"/> and <see cref="GroupRow"/>.
		/// If none of them is set, <see cref="System.InvalidOperationException"/> is thrown.
		/// </summary>
		public BrowseRowType RowType
		{
			get 
			{
				// A data row is checked first, but since the setters clear each other only one can
				// be set.
				if(this.DataRow != null)
					return BrowseRowType.DataRow;
				else if(this.GroupRow != null)
					return BrowseRowType.GroupRow;
				else 
					throw new InvalidOperationException("DataRow or GroupRow must be initialized.");
			}
		}

		#region Serialization

		/// <summary>
		/// See base.
		/// </summary>
		/// <returns></returns>
		public string GetClassElementName()
		{
			return ClassElementName;
		}

		/// <summary> See base. </summary>
		/// <param name="writer"></param>
		public void Write(XmlWriter writer)
		{
			// BrowseRowInfo::Write
			writer.WriteStartElement(ClassElementName);

			writer.WriteAttributeString("rowType", XmlGateConvert.FromBrowseRowType(this.RowType));
			// RowType throws when neither kind is set, so an empty row info cannot be written.
			switch (this.RowType)
			{
				case BrowseRowType.DataRow:
					this.DataRow.Write(writer);
					break;
				case BrowseRowType.GroupRow:
					this.GroupRow.Write(writer);
					break;
				default:
					throw ThrowHelper.InvalidEnumValue(this.RowType);
			}
			writer.WriteEndElement();  // rowInfo
		}

		/// <summary> See base. The type of row read from the attribute is checked in
		/// <see cref="_CheckRowType"/> for consistency with the read content. </summary>
		/// <param name="reader"></param>
		public void Read(XmlReader reader)
		{
			BrowseRowType rowType = XmlGateConvert.ToBrowseRowType(reader.GetAttribute("rowType"));
			if (XmlReadingSupport.MoveToFirstChildElement(reader))
			{
				int depth = reader.Depth;
				while (reader.Depth == depth)
				{
					switch (reader.Name)
					{
						case BrowseDataRowInfo.ClassElementName:

							this.DataRow = new BrowseDataRowInfo();
							this.DataRow.Read(reader);
							break;

						case BrowseGroupRowInfo.ClassElementName:
							// If both children appear, the last one read wins, because each setter
							// clears the other.
							this.GroupRow = new BrowseGroupRowInfo();
							this.GroupRow.Read(reader);
							break;

						default:
							ThrowHelper.UnexpectedElement(reader, 
								BrowseDataRowInfo.ClassElementName, 
								BrowseGroupRowInfo.ClassElementName);
							break;
					}
				}
	
				reader.ReadEndElement(); // rowInfo
			}
			else
			{
				// A rowInfo with no child has no row kind and is rejected.
				throw new InvalidOperationException("DataRow or GroupRow must be initialized.");
			}

			// The rowType attribute must agree with the child element read; a mismatch throws.
			this._CheckRowType(rowType);
		}

		private void _CheckRowType(BrowseRowType expectedRowType)
		{
			// BrowseRowInfo::_CheckRowType
			if (this.RowType != expectedRowType)
				throw new ServiceGateException(string.Format("{0} row type expected, but was {1}.", expectedRowType, this.RowType));
		}

		#endregion

	}
}
