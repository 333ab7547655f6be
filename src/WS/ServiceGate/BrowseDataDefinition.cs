using System.Xml;


namespace Velmetia.WS.ServiceGate
{
	/// <summary>
	/// Specifies browse parameters used for browsing and infobar.
	/// </summary>
	public sealed class BrowseDataDefinition : IXmlEntity
	{
		/// <summary>
		/// Element name for this entity.
		/// </summary>
		internal const string ClassElementName = "browse";


		private FilterArgumentList _BaseFilterArguments;
		private BrowseId _BrowseId;
		private BrowseLookupType _BrowseLookup;
		private Filter _Filter;
		private int _FolderId;
		/// <summary>
		/// ClassId starts at -1 rather than 0, and it is neither written nor read by the XML
		/// methods, so it only reaches CreateBrowseRequest when set in code.
		/// </summary>
		private int _ClassId = -1;
		private RowFilter _RowFilter;
		private BrowseSortOrder _SortOrder;


		/// <summary>
		/// Creates new instance of <see cref="BrowseDataDefinition"/>.
		/// </summary>
		public BrowseDataDefinition()
		{
		}


		/// <summary>
		/// Creates new instance of <see cref="BrowseDataDefinition"/> for the specified folder.
		/// </summary>
		/// <param name="folderId">Folder id.</param>
		/// <param name="browseLookup">Specifies how to lookup browse for processing.</param>
		/// <remarks>
		/// The <see cref="BrowseId"/> property is set to unallocated object (null).
		/// </remarks>
		public BrowseDataDefinition(int folderId, BrowseLookupType browseLookup) : this(folderId, browseLookup, null)
		{
		}


		/// <summary>
		/// Creates new instance of <see cref="BrowseDataDefinition"/> for the specified id and folder.
		/// </summary>
		/// <param name="folderId">Folder Id.</param>
		/// <param name="browseId">Specifies the target browse identification.</param>
		/// <remarks>
		/// The <see cref="BrowseLookup"/> property is set to <see cref="BrowseLookupType.IdDefined"/>.
		/// </remarks>
		public BrowseDataDefinition(int folderId, BrowseId browseId) : this(folderId, BrowseLookupType.IdDefined, browseId)
		{
		}


		/// <summary>
		/// The order matters: BrowseLookup is set before BrowseId, because a non-null BrowseId then
		/// overrides the lookup with IdDefined.
		/// </summary>
		private BrowseDataDefinition(int folderId, BrowseLookupType browseLookup, BrowseId browseId)
		{
			this.FolderId = folderId;
			this.BrowseLookup = browseLookup;
			this.BrowseId = browseId;
		}


		/// <summary>
		/// Gets or sets additional arguments in collection that is preset from single or multi enter service method.
		/// </summary>
		public FilterArgumentList BaseFilterArguments
		{
			get
			{
				return this._BaseFilterArguments;
			}
			set
			{
				this._BaseFilterArguments = value;
			}
		}


		/// <summary>
		/// Gets or sets the target browse identification that has meaningful value only when 
		/// the <see cref="BrowseLookup"/> property is set to <see cref="BrowseLookupType.IdDefined"/>.
		/// </summary>
		/// <remarks>Every assignment of a non-null <see cref="BrowseId"/> object sets <see cref="BrowseLookup"/> property
		/// to <see cref="BrowseLookupType.IdDefined"/>.</remarks>
		public BrowseId BrowseId
		{
			get
			{
				return this._BrowseId;
			}
			set
			{
				// A non-null id forces IdDefined; assigning null leaves the lookup type as it was.
				if (value != null) this.BrowseLookup = BrowseLookupType.IdDefined;
				this._BrowseId = value;
			}
		}


		/// <summary>
		/// Gets or sets the value how exactly the browse lookup is performed by the server.
		/// </summary>
		public BrowseLookupType BrowseLookup
		{
			get
			{
				return this._BrowseLookup;
			}
			set
			{
				this._BrowseLookup = value;
			}
		}


		/// <summary>
		/// Gets or sets a specifier with additional filtering criteria.
		/// </summary>
		public Filter Filter
		{
			get
			{
				return this._Filter;
			}
			set
			{
				this._Filter = value;
			}
		}


		/// <summary>
		/// Gets or sets the folder Id which is required for browse lookup and executing filter methods.
		/// </summary>
		public int FolderId
		{
			get
			{
				return this._FolderId;
			}
			set
			{
				this._FolderId = value;
			}
		}


		/// <summary>
		/// Gets or sets the class Id which is required for browse lookup.
		/// </summary>
		public int ClassId
		{
			get
			{
				return this._ClassId;
			}
			set
			{
				this._ClassId = value;
			}
		}

		/// <summary>
		/// Gets or sets a specifier with additional row filtering criteria.
		/// </summary>
		public RowFilter RowFilter
		{
			get
			{
				return this._RowFilter;
			}
			set
			{
				this._RowFilter = value;
			}
		}


		/// <summary>
		/// Gets or sets the current sort order.
		/// </summary>
		public BrowseSortOrder SortOrder
		{
			get
			{
				return this._SortOrder;
			}
			set
			{
				this._SortOrder = value;
			}
		}


		#region IXmlEntity methods

		/// <summary>
		/// Gets element name for this entity.
		/// </summary>
		public string GetClassElementName()
		{
			return BrowseDataDefinition.ClassElementName;
		}

		/// <summary>
		/// Writes data of current entity.
		/// </summary>
		/// <param name="writer">Xml writer</param>
		public void Write(XmlWriter writer)
		{
			writer.WriteStartElement(BrowseDataDefinition.ClassElementName);

			writer.WriteAttributeString("folderId", this.FolderId.ToString());
			writer.WriteAttributeString("browseLookup", XmlGateConvert.FromBrowseLookupType(this.BrowseLookup));

			// Child order here is browseId, arguments, FILTER, rowFilter, sortOrder; the reader
			// accepts them in any order.
			if (this.BrowseId != null) this.BrowseId.Write(writer);
			// An empty argument list is not written, so reading back leaves BaseFilterArguments
			// null rather than empty.
			if (this.BaseFilterArguments != null && this.BaseFilterArguments.Count > 0) this.BaseFilterArguments.Write(writer);
			if (this.Filter != null) this.Filter.Write(writer);
			// A row filter with no items is omitted, so it also reads back as null.
			if (this.RowFilter != null && this.RowFilter.FilterItems.Count > 0) this.RowFilter.Write(writer);
			if (this.SortOrder != null) this.SortOrder.Write(writer);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Reads data of the current entity.
		/// </summary>
		/// <param name="reader">Xml reader</param>
		public void Read(XmlReader reader)
		{
			XmlReadingSupport.CheckElement(reader, BrowseDataDefinition.ClassElementName);

			// folderId is written unconditionally by Write, so it is expected to be present here.
			this.FolderId = XmlGateConvert.ToInt32(reader.GetAttribute("folderId"));
			this.BrowseLookup = XmlGateConvert.ToBrowseLookupType(reader.GetAttribute("browseLookup"));

			if (XmlReadingSupport.MoveToFirstChildElement(reader))
			{
				int depth = reader.Depth;
				// Each child constructor consumes its whole element, which keeps the reader on the
				// next sibling at this depth until the parent's end tag.
				while (reader.Depth == depth)
				{
					switch (reader.Name)
					{
						case "browseId":
							this.BrowseId = new BrowseId(reader);
							break;
						case "arguments":
							this.BaseFilterArguments = new FilterArgumentList(reader);
							break;
						case "FILTER":
							this.Filter = new Filter(reader);
							break;
						case "rowFilter":
							this.RowFilter = new RowFilter(reader);
							break;
						case "sortOrder":
							this.SortOrder = new BrowseSortOrder(reader);
							break;
						default:
							// An unknown child element goes to ThrowHelper.UnexpectedElement.
							ThrowHelper.UnexpectedElement(reader, "browseId", "bounds", "arguments", "FILTER", "rowFilter");
							break;
					}
				}
				// This consumes the closing browse tag; with no children the element is left as
				// positioned by MoveToFirstChildElement.
				reader.ReadEndElement();
			}
		}


		/// <summary>
		/// Creates new instance of <see cref="BrowseRequest"/> initialized according to the settings of this object.
		/// </summary>
		/// <returns>Allocated and initialized object.</returns>
		public BrowseRequest CreateBrowseRequest()
		{
			BrowseRequest browseRequest = new BrowseRequest();
			// The request shares these objects by reference, so later changes to them affect both
			// instances.
			browseRequest.BaseFilterArguments = this.BaseFilterArguments;
			browseRequest.BrowseId = this.BrowseId;
			browseRequest.BrowseLookup = this.BrowseLookup;
			browseRequest.Filter = this.Filter;
			browseRequest.FolderId = this.FolderId;
			browseRequest.ClassId = this.ClassId;
			browseRequest.RowFilter = this.RowFilter;
			browseRequest.SortOrder = this.SortOrder;

			// The bounds request everything, starting at 1 with no upper limit.
			browseRequest.Bounds.LowerBound = BrowseRetrievalBounds.LowerDefault;
			browseRequest.Bounds.UpperBound = BrowseRetrievalBounds.UpperUnbounded;
			return browseRequest;
		}

		#endregion IXmlEntity methods

	}	// class BrowseDataDefinition

}	// namespace Velmetia.WS.ServiceGate
