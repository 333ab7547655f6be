using System.Xml;

namespace Velmetia.WS.ServiceGate
{
	/// <summary>
	/// A response of the <see cref="BrowseRequest"/> request. It contains subnodes like columnsInfo and data.
	/// </summary>
	public sealed class BrowseResponse : ServiceGateResponse
	{
		#region Overriding

		/// <summary>
		/// See base.
		/// </summary>
		/// <returns></returns>
		public override string GetRootElementName()
		{
			return RootElementName;
		}

		/// <summary>
		/// To make it clear during the whole development that this is the disported browse (browse from
		/// querysystem in the Nucleus sense). I wish it was the only client side manifestation of disported browse.
		/// </summary>
		public const string RootElementName = "BROWSERESULT";

		#endregion

		/// <summary>
		/// The data of the response. They are wrapped by the new Datastore format.
		/// </summary>
		public BrowseData Data
		{
			get { return _Data; }
			set { _Data = value; }
		}
        private BrowseData _Data = null;

		/// <summary>See base.</summary>
		public int TotalRowCount
		{
			get { return _TotalRowCount; }
			set { _TotalRowCount = value; }
		}
		int _TotalRowCount = -1;

		/// <summary>
		/// The IN-CACHE value of the browse. In new browses it is probably outsite the programmer's sight.
		/// </summary>
		public int BrowseId
		{
			get { return _BrowseId; }
			set { _BrowseId = value; }
		}
		int _BrowseId;


		/// <summary>
		/// See base.
		/// </summary>
		public string BrowseName
		{
			get { return _BrowseName; }
			set { _BrowseName = value; }
		}
		string _BrowseName = string.Empty;

		/// <summary>
		/// The id of the foldr of the browse.
		/// </summary>
		public int FolderId
		{
			get { return _FolderId; }
			set { _FolderId = value; }
		}
		int _FolderId;


		/// <summary>
		/// The id of the class of the browse.
		/// </summary>
		public int ClassId
		{
			get { return _ClassId; }
			set { _ClassId = value; }
		}
		int _ClassId;


		/// <summary>
		/// Info about columns. They are mapped one-to-one to columns in <see cref="Data"/>'s table (possibly
		/// in inner relations).
		/// </summary>
		public BrowseColumnInfoList ColumnsInfo
		{
			get { return _ColumnsInfo; }
			set { _ColumnsInfo = value; }
		}
		BrowseColumnInfoList _ColumnsInfo;


		/// <summary>
		/// The typo of rows. But it is ignored now, as a global setting could be set.
		/// </summary>
		public RecordDataRowType RowsType
		{
			get { return _RowsType; }
			set { _RowsType = value; }
		}
		RecordDataRowType _RowsType;


		#region Internals

		/// <summary> See base. </summary>
		public BrowseResponse()
		{

		} 

		/// <summary> See base. </summary>
		/// <param name="reader"></param>
		internal override void ReadMessageContent(XmlReader reader)
		{
			// A failed response carries only the error content, so none of the browse attributes
			// or children are read.
			if (State == ResponseState.Failure)
			{
				ReadFailureMessage(reader);
				return;
			}

			// An empty message body is rejected, since every successful browse result holds
			// exactly one browse element.
			if (XmlReadingSupport.MoveToFirstChildElement(reader))
			{	// <browse>

				// BrowseResponse::ReadMessageContent
				XmlReadingSupport.CheckElement(reader, "browse");
				BrowseId = XmlGateConvert.ToInt32(reader.GetAttribute("id"));
				BrowseName = reader.GetAttribute("name");
				RowsType = XmlGateConvert.ToRecordDataRowType(reader.GetAttribute("rowsType"));
				// folderId and classId are left out by the writer when they hold -1.
				FolderId = XmlGateConvert.ToInt32(reader.GetAttribute("folderId"), -1);
				ClassId = XmlGateConvert.ToInt32(reader.GetAttribute("classId"), -1);
				// A missing totalRowCount falls back to -1, the same value the field starts with.
				TotalRowCount = XmlGateConvert.ToInt32(reader.GetAttribute("totalRowCount"), -1);

				if (XmlReadingSupport.MoveToFirstChildElement(reader))
				{	// <columnsInfo>, <rowsInfo>, <columnStyles> or <data>
					// Children are read in a loop at one depth; each child reader must leave the
					// reader on the next sibling or on the parent's end tag, or the loop stops
					// early or never ends.
					int depth = reader.Depth;
					while (reader.Depth == depth)
					{
						switch (reader.Name)
						{
						   // BrowseResponse::ReadMessageContent
						   case "columnsInfo":
								ColumnsInfo = new BrowseColumnInfoList(reader);
								break;

							// BrowseResponse::ReadMessageContent
							case "rowsInfo":
								// The rows info is kept in incidence form; the indexed list is
								// built only when RowsInfo is first read.
								RowsInfoIncidence = new BrowseRowInfoIncidenceList();
								RowsInfoIncidence.Read(reader);
								break;

							// BrowseResponse::ReadMessageContent
							case "columnStyles":
								ColumnStyles = new BrowseColumnStyleList(reader);
								break;


							// BrowseResponse::ReadMessageContent
							case "data":
								Data = new BrowseData(reader);
								break;

							default:
								// The expected names listed here are only columnsInfo and data,
								// although rowsInfo and columnStyles are also accepted above.
								ThrowHelper.UnexpectedElement(
									reader,
									"columnsInfo",
									"data");
								break;
						}
					}
					reader.ReadEndElement();

				}
				
			}
			else
			{
				throw new ServiceGateException("'browse' element expected.");
			}
		}

		internal override void WriteMessageContent(XmlWriter writer)
		{
			// A failed response writes only the error and skips the browse element.
			if (this.State == ResponseState.Failure)
			{
				WriteError(writer);
				return;
			}

			writer.WriteStartElement("browse");
			writer.WriteAttributeString("id", XmlGateConvert.ToString(BrowseId));
			writer.WriteAttributeString("name", XmlGateConvert.ToString(BrowseName));
			// folderId and classId are left out when they hold -1.
			if (FolderId != -1)
				writer.WriteAttributeString("folderId", XmlGateConvert.ToString(FolderId));
			if (ClassId != -1)
				writer.WriteAttributeString("classId", XmlGateConvert.ToString(ClassId));
			writer.WriteAttributeString("totalRowCount", XmlGateConvert.ToString(TotalRowCount));
			writer.WriteAttributeString("rowsType", XmlGateConvert.FromRecordDataRowType(RowsType));

			if (ColumnsInfo != null)
			{
				ColumnsInfo.Write(writer);
			}

			if (RowsInfoIncidence != null)
			{
				RowsInfoIncidence.Write(writer);
			}

			if (ColumnStyles != null)
			{
				ColumnStyles.Write(writer);
			}

			if (Data != null)
			{
				Data.Write(writer);
			}

			writer.WriteEndElement();
		}

		#endregion Internals

		internal BrowseColumnStyleList ColumnStyles 
		{
			get { return _ColumnStyles; }
			set { _ColumnStyles = value; }
		}
		BrowseColumnStyleList _ColumnStyles;


		/// <summary>
		/// If you retrieve zero length <see cref="BrowseRowInfoIncidenceList"/> from the result, it means that 
		/// the Browse Hander didn't send it. So you need to call <see cref="Velmetia.WS.ServiceGate.Browse.IncludeRowsInfo"/>
		/// = true and you retrieve a non-zero length incidence list.
		/// </summary>
		private BrowseRowInfoIncidenceList RowsInfoIncidence
		{
			get { return _RowsInfoIncidence; }
			set { _RowsInfoIncidence = value; }
		}
		BrowseRowInfoIncidenceList _RowsInfoIncidence;


		/// <summary>
		/// Sets rows info in its incidence form. As it is used in the session, it is not the first time the session
		/// transmits back a browse info incidence.
		/// </summary>
		/// <param name="rowsInfoIncidence"></param>
		public void SetRowsInfoIncidence(BrowseRowInfoIncidenceList rowsInfoIncidence)
		{
			// Clearing the cached list makes the next RowsInfo read rebuild it from the new
			// incidence list.
			_RowsInfoIncidence = rowsInfoIncidence;
			_RowsInfo = null;
		}


		/// <summary>
		/// Info about rows. Retrievable from <see cref="BrowseRowInfoIncidenceList"/>. It is an index list that contains
		/// any <see cref="BrowseRowInfo"/>.
		/// </summary>
		public BrowseRowInfoList RowsInfo
		{
			get
			{
				// The list is built once and then cached; it is rebuilt only after
				// SetRowsInfoIncidence.
				if(_RowsInfo == null)
				{
					if(_RowsInfoIncidence == null)
						throw new ServiceGateException(string.Format("Property {0} cannot be accessed because _RowsInfoIncidence is not initialized.", nameof(RowsInfo)));

					_RowsInfo = BrowseRowInfoList.CreateFromIncidence(_RowsInfoIncidence);
				}
				return _RowsInfo;
			}
		}
		BrowseRowInfoList _RowsInfo;



	} // class BrowseResponse
} // namespace Velmetia.WS.ServiceGate
