namespace Velmetia.WS.ServiceGate
{
    /// <summary>
    /// Tato zpráva požaduje otevření browse pohledu pro zadaný adresář a vrací hlavička variantu pro browse otevřeného záhlaví na straně systému.
    /// Hlavička browse je možno následně klientem definovat jako aktuální.
    /// </summary>
    public sealed class BrowseRequest : ServiceGateRequest<BrowseResponse>, IRecordPeriodListAccessor
    {
        /// <summary>
        /// The element name for the class
        /// </summary>
        public const string RootElementName = "BROWSE";

        /// <summary>
        /// -1 means "not given" and keeps the classId attribute out of the written message.
        /// </summary>
        private int _ClassId = -1;

        /// <summary>
        /// Číslo pořadače, -1 pokud není zadáno.
        /// </summary>
        public int FolderId { get; set; }

        /// <summary>
        /// Číslo třídy, -1 pokud není zadáno.
        /// </summary>
        public int ClassId
        {
            get { return this._ClassId; }
            set { this._ClassId = value; }
        }

        /// <summary>
        /// Starts at Default and the setter rejects null, so bounds are always written.
        /// </summary>
        private BrowseRetrievalBounds _Bounds = BrowseRetrievalBounds.Default;

        /// <summary>
        /// To accept only part of the records. Null value is not allowed.
        /// </summary>
        public BrowseRetrievalBounds Bounds
        {
            get { return this._Bounds; }
            set
            {
                ThrowHelper.CheckArgumentNull(value, "value");
                this._Bounds = value;
            }
        }

        /// <summary>
        /// Filtr pro výběr dat (slovy a větami filtruje name, fulltext atd.)
        /// </summary>
        public Filter Filter { get; set; }

        /// <summary>
        /// Filtr pro výběr podle hodnot ve sloupci.
        /// </summary>
        public RowFilter RowFilter { get; set; }


        /// <summary>
        /// Pro předání filter argumentů do Query Tree
        /// </summary>
        public FilterArgumentList BaseFilterArguments { get; set; }

        /// <summary>
        /// Include styles information in response. This flag usually is set ot false for web applications call, and
        /// is set to true for DeskApp clients.
        /// </summary>
        internal bool IncludeStyles { get; set; } = false;

        /// <summary>
        /// Include column information in response. This flag allows client to add columns into browse response.
        /// </summary>
        public bool IncludeColumnInfo { get; set; } = false;

        /// <summary>
        /// Include total count of records in response.
        /// </summary>
        public bool IncludeTotalRowCount { get; set; } = false;

        /// <summary>
        /// Porządek přiřazení řádků v Browse
        /// </summary>
        public BrowseSortOrder SortOrder { get; set; }

        /// <inheritdoc />
        public RecordPeriodsList RecordPeriodsList { get; set; } = new RecordPeriodsList();

        /// <summary>
        /// Creates new BrowseRequest request object.
        /// </summary>
        public BrowseRequest()
        {
            // FolderId stays at 0 here, so folderId is written unless it is later set to -1.
            this.ClassId = -1;
        }

        /// <summary>
        /// Creates the browse request.
        /// </summary>
        /// <param name="folderId">The folder id.</param>
        /// <param name="browseLookup">The browse lookup type.</param>
        public BrowseRequest(int folderId, BrowseLookupType browseLookup)
            : this(folderId, browseLookup, null) { }

        /// <summary>
        /// Creates the browse request for the given <paramref name="browseId" />.
        /// </summary>
        /// <param name="folderId">The folder id.</param>
        /// <param name="browseId">The browse id.</param>
        public BrowseRequest(int folderId, BrowseId browseId)
            : this(folderId, BrowseLookupType.IdDefined, browseId) { }

        /// <summary>
        /// Creates the browse request.
        /// </summary>
        private BrowseRequest(BrowseLookupType browseLookup, BrowseId browseId, int classId)
        {
            // FolderId is -1, so only classId and the lookup identify the target and no folderId
            // attribute is written.
            this.FolderId = -1;
            this.BrowseLookup = browseLookup;
            this.BrowseId = browseId;
            this.ClassId = classId;
        }

        /// <summary>
        /// Creates the browse request for the given <paramref name="browseId" />.
        /// </summary>
        private BrowseRequest(int folderId, BrowseLookupType browseLookup, BrowseId browseId)
        {
            this.FolderId = folderId;
            this.BrowseLookup = browseLookup;
            // Assigned after BrowseLookup: a non-null browseId forces IdDefined, and a null one
            // keeps the lookup passed in.
            this.BrowseId = browseId;
            this.ClassId = -1;
        }

        /// <inheritdoc />
        public override string GetRootElementName() { return RootElementName; }

        internal override void WriteMessageContent(System.Xml.XmlWriter writer)
        {
            // Every attribute is written before the first child element, as XmlWriter requires.
            writer.WriteAttributeString("includeColumnInfo", XmlGateConvert.ToString(this.IncludeColumnInfo));
            writer.WriteAttributeString("includeTotalRowCount", XmlGateConvert.ToString(this.IncludeTotalRowCount));
            if (this.FolderId != -1)
                writer.WriteAttributeString("folderId", this.FolderId.ToString());
            writer.WriteAttributeString("browseLookup", XmlGateConvert.FromBrowseLookupType(this.BrowseLookup));
            if (this.ClassId != -1)
                writer.WriteAttributeString("classId", this.ClassId.ToString());
            this.BrowseId?.Write(writer);
            this.Bounds?.Write(writer);
            // Empty argument and row-filter lists are left out rather than written as empty
            // elements.
            if (this.BaseFilterArguments != null && this.BaseFilterArguments.Count > 0)
                this.BaseFilterArguments.Write(writer);
            this.Filter?.Write(writer);
            if (this.RowFilter != null && this.RowFilter.FilterItems.Count > 0)
                this.RowFilter.Write(writer);
            this.SortOrder?.Write(writer);
            if (this.RecordPeriodsList?.Count > 0)
                this.RecordPeriodsList.Write(writer);
            this.HttpContextInfo?.Write(writer);
        }

        internal override void ReadMessageContent(System.Xml.XmlReader reader)
        {
            XmlReadingSupport.CheckElement(reader, RootElementName);
            // Missing attributes fall back to the same defaults the writer leaves out: false and
            // -1.
            this.IncludeColumnInfo = XmlGateConvert.ToBoolean(reader.GetAttribute("includeColumnInfo"), false);
            this.IncludeTotalRowCount = XmlGateConvert.ToBoolean(reader.GetAttribute("includeTotalRowCount"), false);
            this.FolderId = XmlGateConvert.ToInt32(reader.GetAttribute("folderId"), -1);
            this.BrowseLookup = XmlGateConvert.ToBrowseLookupType(reader.GetAttribute("browseLookup"));
            this.ClassId = XmlGateConvert.ToInt32(reader.GetAttribute("classId"), -1);

            if (XmlReadingSupport.MoveToFirstChildElement(reader))
            {
                int depth = reader.Depth;
                while (reader.Depth == depth)
                {
                    switch (reader.Name)
                    {
                        // browseId is read after the browseLookup attribute, so its presence
                        // overrides that attribute with IdDefined.
                        case "browseId": this.BrowseId = new BrowseId(reader); break;

                        case "bounds": this.Bounds = new BrowseRetrievalBounds(reader); break;

                        case "arguments": this.BaseFilterArguments = new FilterArgumentList(reader); break;

                        case "FILTER": this.Filter = new Filter(reader); break;

                        case "rowFilter": this.RowFilter = new RowFilter(reader); break;

                        case "sortOrder": this.SortOrder = new BrowseSortOrder(reader); break;

                        // Replaces the empty list created by the property initializer.
                        case "PERIODS": this.RecordPeriodsList = new RecordPeriodsList(reader); break;

                        case "HTTPCONTEXTINFO": this.HttpContextInfo = new HttpContextInfo(reader); break;

                        default:
                            ThrowHelper.UnexpectedElement(reader, "browseId", "bounds", "arguments", "FILTER", "rowFilter");
                            break;
                    }
                }
                reader.ReadEndElement();
            }
        }

        private BrowseId _BrowseId;
        /// <summary>
        /// Note that <see cref="BrowseLookup" /> is set accordingly when this property is set.
        /// </summary>
        public BrowseId BrowseId
        {
            get { return this._BrowseId; }
            set
            {
                // Setting null does not reset BrowseLookup; it keeps its last value.
                if (value != null)
                {
                    this.BrowseLookup = BrowseLookupType.IdDefined;
                }
                this._BrowseId = value;
            }
        }

        private BrowseLookupType _BrowseLookup;
        /// <summary>
        /// Vracet všechno, jen stromy, nebo jen uživatelská BROWSE.
        /// </summary>
        public BrowseLookupType BrowseLookup
        {
            get { return this._BrowseLookup; }
            set { this._BrowseLookup = value; }
        }
    }
}
