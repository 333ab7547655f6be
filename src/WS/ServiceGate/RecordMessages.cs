/*
 * Builds and parses the XML messages for record operations: retrieve, insert/update, query select
 * and delete, each as a request type paired with a response type. A request writes its settings as
 * root attributes and its records, filters, periods and context info as child elements, and the
 * matching Read overrides rebuild the same state. Responses share RecordResposeBase, which
 * subscribes its OnNonRecordElement handler to the Records list and lets
 * DataRecordList.AddRangeFromReader read the children, so RECORD elements fill Records and other
 * elements reach the subclass handler. RecordMessagesHelper holds the child-element loop shared by
 * the retrieve and delete requests. Insert/update and delete responses can be turned into an
 * UpdateReplicationStateRequest built from their Records and DatabaseId.
 */
using System;

using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml;


namespace Velmetia.WS.ServiceGate
{
	using System;
	using System.Data;
	using System.Xml;

	#region [Třídy: RecordMessagesHelper - metody pro work with records]

	/// <summary>
	/// Shared reader for request bodies that may hold RECORD, FILTER, RELATED and HTTPCONTEXTINFO
	/// children.
	/// </summary>
	static class RecordMessagesHelper
	{
		/// <summary>
		/// Overload for callers with no use for related records: RELATED children are still parsed,
		/// so the reader moves past them, but the result is discarded.
		/// </summary>
		internal static void ReadRequestContent(
			XmlReader reader,
			FilterList filters,
			DataRecordList records,
			out HttpContextInfo httpContextInfo)
		{
			ReadRequestContent(reader, filters, records, out _, out httpContextInfo);
		}

		/// <summary>
		/// Walks the direct children of the current element and dispatches on each element name.
		/// When MoveToFirstChildElement finds no child, the method returns with both out values
		/// null and does not call ReadEndElement.
		/// </summary>
		internal static void ReadRequestContent(
			XmlReader reader,
			FilterList filters,
			DataRecordList records,
			out DataRecordList? relatedRecords,
			out HttpContextInfo? httpContextInfo)
		{
			// Out values must be assigned before any return, and they stay null when the matching
			// element never appears.
			relatedRecords = null;
			httpContextInfo = null;
			if (XmlReadingSupport.MoveToFirstChildElement(reader))
			{
				// The depth of the first child marks the sibling level; the loop ends once the
				// reader leaves that level. Every branch must move the reader past its element, or
				// the loop would keep meeting the same node.
				int elementDepth = reader.Depth;
				while (reader.Depth == elementDepth)
				{
					switch (reader.Name)
					{
						case "RECORD":
							// The list is checked only when a RECORD element is actually met, so a
							// caller may pass null for a list whose element the XML never
							// contains.
							if (records == null) throw new ArgumentNullException(nameof(records));
							records.Add(new DataRecord(reader));
							continue;
						case "FILTER":
							if (filters == null) throw new ArgumentNullException(nameof(filters));
							filters.Add(new Filter(reader));
							continue;
						case "RELATED":
							// A later RELATED element replaces the list built from an earlier one
							// instead of adding to it; HTTPCONTEXTINFO behaves the same way.
							relatedRecords = new DataRecordList(reader, "RELATED");
							break;
						case "HTTPCONTEXTINFO":
							httpContextInfo = new HttpContextInfo(reader);
							break;
						default:
							XmlReadingSupport.SkipCurrentElement(reader);
							break;
					}
				}
				// Consumes the parent's end tag so the reader ends past the whole element.
				reader.ReadEndElement();
			}
		}
	}
	#endregion [Třídy: RecordMessagesHelper - metody pro work with records]

	#region [RecordResponseBase]

	/// <summary>
	/// Base of messages wirth XML records.
	/// </summary>
	public abstract class RecordResposeBase : ServiceGateResponse
	{
		/// <summary>
		/// Each response implements this to handle children that are not RECORD elements, such as
		/// DETAIL, while the record list is being read.
		/// </summary>
		internal abstract void OnNonRecordElement(object sender, NonRecordElementReadEventArgs e);

		/// <summary>
		/// Starts as an empty list so Records is not null on a new instance; replacing it through
		/// the setter before reading moves the event subscription to the new list.
		/// </summary>
		private DataRecordList _Records = new DataRecordList();
		public DataRecordList Records { get { return _Records; } set { _Records = value; } }

		public RecordResposeBase()
		{
		}

		internal override void ReadMessageContent(System.Xml.XmlReader reader)
		{
			// Subscribing before the read lets AddRangeFromReader pass non-record elements to the
			// subclass handler. Each call adds one more subscription to whichever list Records
			// holds at that moment.
			Records.OnNonRecordElementEvent += this.OnNonRecordElement;
			if (XmlReadingSupport.MoveToFirstChildElement(reader))
				Records.AddRangeFromReader(reader);
		}

		/// <summary>
		/// Writes nothing; the response subclasses call it first and then write their own records
		/// and errors.
		/// </summary>
		internal override void WriteMessageContent(System.Xml.XmlWriter writer)
		{
		}
	}

	#endregion

	#region [RetrieveRequest a RetrieveResponse]

	/// <summary>
	/// Pozadavek na nacteni casti ci celych dat o vybranych zaznamech.
	/// </summary>
	public sealed class RetrieveRequest : ServiceGateRequest<RetrieveResponse>
	{
		public const string RootElementName = "RETRIEVE";

		public override string GetRootElementName()
		{
			return RootElementName;
		}

		/// <summary>
		/// Vymezeni rozsahu pozadovanych atributu, master radku a vztahu zaznamu.
		/// </summary>
		private RecordRetrievalRange _RetrievalRange = new RecordRetrievalRange();

		public RecordRetrievalRange RetrievalRange { get { return _RetrievalRange; } set { _RetrievalRange = value; } }

		/// <summary>
		/// Pole zaznamu - teto metoda naplni plne informace pro kazdy zaznam.
		/// </summary>
		private DataRecordList _Records = new DataRecordList();

		public DataRecordList Records { get { return _Records; } set { _Records = value; } }

		private FilterList _Filters = new FilterList();

		public FilterList Filters { get { return _Filters; } set { _Filters = value; } }

		/// <summary>
		/// Writes records, then filters, then context info when set. The reading loop accepts these
		/// children in any order, so this order is only the one produced here.
		/// </summary>
		internal override void WriteMessageContent(XmlWriter writer)
		{
			this.Records.Write(writer);
			this.Filters.Write(writer);
			if (this.HttpContextInfo != null)
				this.HttpContextInfo.Write(writer);
		}

		/// <summary>
		/// Retrieval range settings go out as extra attributes on the root element, after the base
		/// attributes.
		/// </summary>
		internal override void WriteRootAttributes(XmlWriter writer)
		{
			base.WriteRootAttributes(writer);
			this.RetrievalRange.Write(writer);
		}

		internal override void ReadRootAttributes(XmlReader reader)
		{
			base.ReadRootAttributes(reader);
			// A new range is always built from the root attributes, replacing the one set by the
			// constructor.
			this.RetrievalRange = new RecordRetrievalRange(reader);
		}

		internal override void ReadMessageContent(XmlReader reader)
		{
			// The four-argument overload drops RELATED children. An HttpContextInfo already set on
			// the request is kept when the message carries none.
			RecordMessagesHelper.ReadRequestContent(reader, this.Filters, this.Records, out HttpContextInfo httpContextInfo);
			if (httpContextInfo != null)
				this.HttpContextInfo = httpContextInfo;
		}

		public RetrieveRequest()
		{
			this._RetrievalRange = new RecordRetrievalRange();
		}

		public RetrieveRequest(DataRecord record)
			: this()
		{
			this._Records.Add(record);
		}

		public RetrieveRequest(DataRecordList records)
			: this()
		{
			this._Records.AddRange(records);
		}
	}

	/// <summary>
	/// Odpoved na pozadavek na nacteni casti ci celych dat v systemu.
	/// </summary>
	public sealed class RetrieveResponse : RecordResposeBase
	{
		public const string RootElementName = "RETRIEVERESULT";

		public override string GetRootElementName()
		{
			return RootElementName;
		}

		/// <summary>
		/// Vztahy zaznamů
		/// </summary>
		private DataRecordList _RelatedRecords = new DataRecordList();

		public RetrieveResponse() : base()
		{ }

		public DataRecordList RelatedRecords
		{
			get { return _RelatedRecords; }
			set { _RelatedRecords = value; }
		}

		/// <summary>
		/// Order of output: records, a RELATED wrapper only when there is at least one related
		/// record, then the error block from WriteError.
		/// </summary>
		internal override void WriteMessageContent(XmlWriter writer)
		{
			base.WriteMessageContent(writer);
			this.Records.Write(writer);
			if (this.RelatedRecords.Count > 0)
				this.RelatedRecords.Write(writer, "RELATED");
			this.WriteError(writer);
		}

		/// <summary>
		/// DETAIL is read as error detail, RELATED replaces RelatedRecords, and any other element
		/// is skipped so reading of the record list can continue past it.
		/// </summary>
		internal override void OnNonRecordElement(object? sender, NonRecordElementReadEventArgs e)
		{
			switch (e.Reader.Name)
			{
				case "DETAIL":
					this.ReadDetailElementWithError(e.Reader);
					break;

				case "RELATED":
					this.RelatedRecords = new DataRecordList(e.Reader, "RELATED");
					break;

				default:
					XmlReadingSupport.SkipCurrentElement(e.Reader);
					break;
			}
		}
	}

	#endregion

	#region [InsertUpdateRequest a InsertUpdateResponse]

	/// <summary>
	/// Pozadavek na zmenu v systemu s moznosti i zmenu vyvolat.
	/// </summary>
	public sealed class InsertUpdateRequest : ServiceGateRequest<InsertUpdateResponse>, IRecordPeriodListAccessor
	{

		public const string RootElementName = "INSERTUPDATE";

		public override string GetRootElementName()
		{
			return RootElementName;
		}

		/// <summary>
		/// Pozadovana akce
		/// </summary>
		private InsertUpdateAction _Action = InsertUpdateAction.InsertUpdate;

		public InsertUpdateAction Action { get { return _Action; } set { _Action = value; } }

		/// <summary>
		/// Specifies if the folder should be retained the additional node
		/// Meaningfully if the requirement contains update and folder reorganization
		/// </summary>
		private FolderAction _FolderActionOnUpdate;

		public FolderAction FolderActionOnUpdate { get { return _FolderActionOnUpdate; } set { _FolderActionOnUpdate = value; } }

		/// <summary>
		/// Zakaz business logiky
		/// </summary>
		private bool _DisableBusinessLogic;

		public bool DisableBusinessLogic { get { return _DisableBusinessLogic; } set { _DisableBusinessLogic = value; } }

		/// <summary>
		/// Hodnota urcujici, zda se maji bezet jen kontroly konzistence, nebo zda se ma zaznam rovnou zapsat.
		/// </summary>
		private bool _CheckIntegrityAndExecute;

		public bool CheckIntegrityAndExecute { get { return _CheckIntegrityAndExecute; } set { _CheckIntegrityAndExecute = value; } }

		/// <summary>
		/// Specify whether CheckIntegrity has to be executed before changes
		/// </summary>
		private CheckIntegrityAction _CheckIntegrity;

		public CheckIntegrityAction CheckIntegrity { get { return _CheckIntegrity; } set { _CheckIntegrity = value; } }

		/// <summary>
		/// Indikuje, zda ma system v odpovedi vratit zaznam
		/// </summary>
		private bool _RetrieveRecordDataInResponse;

		public bool RetrieveRecordDataInResponse { get { return _RetrieveRecordDataInResponse; } set { _RetrieveRecordDataInResponse = value; } }

		/// <summary>
		/// Vymezeni rozsahu retrieve, ktere system pouzije v pripade, ze je vyzadovano vraceni Recordu v Response
		/// </summary>
		private RecordRetrievalRange _RecordInResponseRetrievalRange = new RecordRetrievalRange();

		public RecordRetrievalRange RecordInResponseRetrievalRange { get { return _RecordInResponseRetrievalRange; } set { _RecordInResponseRetrievalRange = value; } }

		/// <summary>
		/// Zaznamy (i vice), ktere maji byt ulozeny.
		/// </summary>
		private DataRecordList _Records = new DataRecordList();

		public DataRecordList Records { get { return _Records; } set { _Records = value; } }

		/// <summary>
		/// Zaznamy, s nimiz jsou spojene Records - napr. zaznam vztahu.
		/// </summary>
		private DataRecordList _RelatedRecords = new DataRecordList();

		public DataRecordList RelatedRecords { get { return _RelatedRecords; } set { _RelatedRecords = value; } }

		/// <summary>
		/// Pomocný seznam s příznaky, které se určují bez ohledu na to, jak obsahují data atributu PERIOD, tj.v prvcku RECORD.
		/// </summary>
		private RecordPeriodsList _RecordPeriodsList = new RecordPeriodsList();
		/// <summary>
		/// Pomocný seznam s příznaky, které se určují bez ohledu na to, jak obsahují data atributu PERIOD, tj.v prvcku RECORD.
		/// </summary>
		public RecordPeriodsList RecordPeriodsList { get { return _RecordPeriodsList; } set { _RecordPeriodsList = value; } }

		/// <summary>
		/// Create new instant with default state
		/// </summary>
		public InsertUpdateRequest()
			: base()
		{
		}

		/// <summary>
		/// Create new instant for single record
		/// </summary>
		public InsertUpdateRequest(DataRecord record)
			: base()
		{
			this._Records.Add(record);
		}

		/// <summary>
		/// Create new instant for record list
		/// </summary>
		public InsertUpdateRequest(DataRecordList records)
			: base()
		{
			this._Records.AddRange(records);
		}

		/// <summary>
		/// Uses its own loop rather than RecordMessagesHelper because it accepts PERIODS and has no
		/// FILTER case; a FILTER child falls to the default branch and is skipped. RECORD children
		/// are appended, while RELATED, PERIODS and HTTPCONTEXTINFO replace the current value.
		/// </summary>
		internal override void ReadMessageContent(XmlReader reader)
		{
			if (XmlReadingSupport.MoveToFirstChildElement(reader))
			{
				int elementDepth = reader.Depth;
				while (reader.Depth == elementDepth)
				{
					switch (reader.Name)
					{
						case "RECORD":
							this.Records.Add(new DataRecord(reader));
							break;

						case "RELATED":
							this.RelatedRecords = new DataRecordList(reader, "RELATED");
							break;

						case "PERIODS":
							this.RecordPeriodsList = new RecordPeriodsList(reader);
							break;

						case "HTTPCONTEXTINFO":
							this.HttpContextInfo = new HttpContextInfo(reader);
							break;

						default:
							XmlReadingSupport.SkipCurrentElement(reader);
							break;
					}
				}
				reader.ReadEndElement();
			}
		}

		/// <summary>
		/// Absent boolean attributes fall back to false through the second converter argument,
		/// matching the write side that omits false flags.
		/// </summary>
		internal override void ReadRootAttributes(XmlReader reader)
		{
			base.ReadRootAttributes(reader);

			this.Action = XmlGateConvert.ToInsertUpdateAction(reader.GetAttribute("action"));
			this.DisableBusinessLogic = XmlGateConvert.ToBoolean(reader.GetAttribute("disableBusinessLogic"), false);
			this.CheckIntegrity = XmlGateConvert.ToCheckIntegrityAction(reader.GetAttribute("checkIntegrity"));
			this.CheckIntegrityAndExecute = XmlGateConvert.ToBoolean(reader.GetAttribute("checkIntegrityAndExecute"), false);
			this.FolderActionOnUpdate = XmlGateConvert.ToFolderAction(reader.GetAttribute("folderActionOnUpdate"));
			this.RetrieveRecordDataInResponse = XmlGateConvert.ToBoolean(reader.GetAttribute("retrieveRecordDataInResponse"), false);
			// The response retrieval range is read from the same root attributes only when the
			// flag is true; otherwise the default range from the field initializer stays.
			if (this.RetrieveRecordDataInResponse)
				this.RecordInResponseRetrievalRange = new RecordRetrievalRange(reader);
		}

		/// <summary>
		/// Only the action is always written; other attributes appear only when they differ from
		/// their default. For example, with DisableBusinessLogic false and CheckIntegrity None,
		/// neither attribute is emitted, and the reader turns their absence back into false and the
		/// converter's default.
		/// </summary>
		internal override void WriteRootAttributes(XmlWriter writer)
		{
			base.WriteRootAttributes(writer);
			writer.WriteAttributeString("action", XmlGateConvert.FromInsertUpdateAction(Action));
			if (this.FolderActionOnUpdate != FolderAction.None) writer.WriteAttributeString("folderActionOnUpdate", XmlGateConvert.FromFolderAction(FolderActionOnUpdate));
			if (DisableBusinessLogic) writer.WriteAttributeString("disableBusinessLogic", XmlGateConvert.FromBoolean(DisableBusinessLogic));
			if (this.CheckIntegrity != CheckIntegrityAction.None) writer.WriteAttributeString("checkIntegrity", XmlGateConvert.FromCheckIntegrityAction(CheckIntegrity));
			if (CheckIntegrityAndExecute) writer.WriteAttributeString("checkIntegrityAndExecute", XmlGateConvert.FromBoolean(CheckIntegrityAndExecute));
			if (this.RetrieveRecordDataInResponse)
			{
				writer.WriteAttributeString("retrieveRecordDataInResponse", XmlGateConvert.FromBoolean(this.RetrieveRecordDataInResponse));
				// Range attributes are written only next to retrieveRecordDataInResponse,
				// mirroring the condition the read side uses before building the range.
				this.RecordInResponseRetrievalRange.Write(writer);
			}
		}

		internal override void WriteMessageContent(XmlWriter writer)
		{
			// The lifted comparison null > 0 is false, so a null list is skipped as well as an
			// empty one.
			if (this.RecordPeriodsList?.Count > 0)
			{
				this.RecordPeriodsList.Write(writer);
			}
			// Children are written as PERIODS, RECORDs, RELATED (only when not empty), then
			// HTTPCONTEXTINFO.
			this.Records.Write(writer);
			if (this.RelatedRecords.Count > 0)
				this.RelatedRecords.Write(writer, "RELATED");
			if (this.HttpContextInfo != null)
				this.HttpContextInfo.Write(writer);
		}

	}

	/// <summary>
	/// Odpoved na pozadavek na zmenu v systemu.
	/// </summary>
	public sealed class InsertUpdateResponse : RecordResposeBase
	{

		public const string RootElementName = "INSERTUPDATERESULT";

		public override string GetRootElementName()
		{
			return RootElementName;
		}

		/// <summary>
		/// Create new instant with default state
		/// </summary>
		public InsertUpdateResponse()
			: base()
		{
		}


		/// <summary>
		/// DETAIL becomes error detail, RECORDPROCESSINGMESSAGES replaces RecordProcessingMessages,
		/// and anything else is skipped.
		/// </summary>
		internal override void OnNonRecordElement(object? sender, NonRecordElementReadEventArgs e)
		{
			if (e.Reader.Name == "DETAIL")
			{
				this.ReadDetailElementWithError(e.Reader);
			}
			else if (e.Reader.Name == "RECORDPROCESSINGMESSAGES")
			{
				this.RecordProcessingMessages = new RecordProcessingMessages(e.Reader);
			}
			else
			{
				XmlReadingSupport.SkipCurrentElement(e.Reader);
			}
		}

		internal override void WriteMessageContent(XmlWriter writer)
		{
			base.WriteMessageContent(writer);
			Records.Write(writer);
			// The processing messages element is written only when one has been set or read.
			if(this.RecordProcessingMessages != null)
				this.RecordProcessingMessages.Write(writer);
			this.WriteError(writer);
		}

		/// <summary>
		/// Builds a replication request with the InsertUpdate action from this response's records
		/// and its DatabaseId.
		/// </summary>
		internal UpdateReplicationStateRequest ToUpdateReplicationStateRequest()
		{
			UpdateReplicationStateRequest request = new UpdateReplicationStateRequest();
			request.Action = ReplicationAction.InsertUpdate;
			request.DestinationDatabaseId = DatabaseId;
			request.Records = this.Records;
			return request;
		}

		/// <summary>
		/// Podle xmlSchema implementována jako třída pro vykonání kroků, které neslouží ke kontrole, ale k další proceduře s daty.
		/// </summary>
		private RecordProcessingMessages? _RecordProcessingMessages;
		public RecordProcessingMessages? RecordProcessingMessages
		{
			get
			{
				return _RecordProcessingMessages;
			}
			set
			{
				_RecordProcessingMessages = value;
			}
		}

	}

	#endregion

	#region [QuerySelectRequest a QuerySelectResponse]

	/// <summary>
	/// Pozadavek na nacteni dat provedenim SELECTu
	/// </summary>
	public sealed class QuerySelectRequest : ServiceGateRequest<QuerySelectResponse>, IRecordPeriodListAccessor
	{

		public const string RootElementName = "QUERYSELECT";

		public override string GetRootElementName()
		{
			return RootElementName;
		}

		/// <summary>
		/// Result type
		/// </summary>
		private QuerySelectResultType _ResultType;

		/// <summary>
		/// Setting the result type also chooses the data set name for the two table types: Table
		/// gives DATASET and SchemedTable gives SCHEMEDDATASET. Any other type leaves DataSetName
		/// as it was.
		/// </summary>
		public QuerySelectResultType ResultType
		{
			get { return this._ResultType; }
			set
			{
				this._ResultType = value;
				switch (this._ResultType)
				{
					case QuerySelectResultType.Table:
						this._DataSetName = DatasetNameForTableResultType;
						break;
					case QuerySelectResultType.SchemedTable:
						this._DataSetName = DatasetNameForSchemedTableResultType;
						break;
				}
			}
		}

		/// <summary>
		/// Select command
		/// </summary>
		private string _SelectCommand;

		public string SelectCommand
		{
			get { return this._SelectCommand; }
			set { this._SelectCommand = value; }
		}

		/// <summary>
		/// Class Id associated with the select command
		/// </summary>
		private int _ClassId;

		public int ClassId
		{
			get { return this._ClassId; }
			set { this._ClassId = value; }
		}

		/// <summary>
		/// These names serve both as data set names and as the response element names that
		/// QuerySelectResponse recognises; _IsSchemaIncluded maps DATASET to no schema and the two
		/// others to schema.
		/// </summary>
		internal const string DatasetNameForTableResultType = "DATASET";
		internal const string DatasetNameForSchemedTableResultType = "SCHEMEDDATASET";
		internal const string DatasetNameForSchemedTableResultType_obsolete = "ADORECORDSET";

		/// <summary>
		/// Stays null until ResultType is set to Table or SchemedTable, or ReadRootAttributes
		/// assigns it.
		/// </summary>
		private string _DataSetName;

		public string DataSetName
		{
			get { return this._DataSetName; }
			private set { this._DataSetName = value; }
		}


		private RecordPeriodsList _RecordPeriodsList = new RecordPeriodsList();

		public RecordPeriodsList RecordPeriodsList { get { return this._RecordPeriodsList; } }


		/// <summary>
		/// Create new instant with default state
		/// </summary>
		public QuerySelectRequest()
			: base()
		{
		}

		internal override void ReadRootAttributes(XmlReader reader)
		{
			base.ReadRootAttributes(reader);

			// The raw RESULTTYPE text is used twice: converted to the enum, and for the table
			// types kept as DataSetName.
			string dataSetName = reader.GetAttribute("RESULTTYPE");

			this.ResultType = XmlGateConvert.ToQuerySelectResultType(dataSetName);

			if (this.ResultType == QuerySelectResultType.SchemedTable || this.ResultType == QuerySelectResultType.Table)
			{
				// This overrides the name the ResultType setter just chose, so a RESULTTYPE value
				// that the converter maps to SchemedTable but that is not SCHEMEDDATASET keeps its
				// own text as DataSetName.
				this.DataSetName = dataSetName;
			}

			this.SelectCommand = reader.GetAttribute("SELECT");

			// A missing CLASSID becomes 0, and the write side emits CLASSID only when it is above
			// 0, so 0 stands for no class.
			this.ClassId = XmlGateConvert.ToInt32(reader.GetAttribute("CLASSID"), 0);
		}

		/// <summary>
		/// Only PERIODS and HTTPCONTEXTINFO children are read; any other child is skipped.
		/// </summary>
		internal override void ReadMessageContent(XmlReader reader)
		{
			if (XmlReadingSupport.MoveToFirstChildElement(reader))
			{
				int elementDepth = reader.Depth;
				while (reader.Depth == elementDepth)
				{
					switch (reader.Name)
					{
						case "PERIODS":
							this._RecordPeriodsList = new RecordPeriodsList(reader);
							break;

						case "HTTPCONTEXTINFO":
							this.HttpContextInfo = new HttpContextInfo(reader);
							break;

						default:
							XmlReadingSupport.SkipCurrentElement(reader);
							break;
					}
				}
				reader.ReadEndElement();
			}
		}

		internal override void WriteMessageContent(XmlWriter writer)
		{
			// These values are written with WriteAttributeString but read back in
			// ReadRootAttributes, so they land on the root element only while its start tag is
			// still open; they must stay ahead of any child element written below.
			writer.WriteAttributeString("RESULTTYPE", XmlGateConvert.FromQuerySelectResultType(this.ResultType, this.DataSetName));
			writer.WriteAttributeString("SELECT", this.SelectCommand);
			if (this.ClassId > 0)
			{
				writer.WriteAttributeString("CLASSID", XmlGateConvert.ToString(this.ClassId));
			}
			if (this.RecordPeriodsList?.Count > 0)
				this.RecordPeriodsList.Write(writer);
			if (this.HttpContextInfo != null)
				this.HttpContextInfo.Write(writer);
		}
	}

	/// <summary>
	/// Odpoved na pozadavek na nacteni dat provedenim SELECTu
	/// </summary>
	public sealed class QuerySelectResponse : RecordResposeBase
	{

		public const string RootElementName = "QUERYSELECTRESULT";

		public override string GetRootElementName()
		{
			return RootElementName;
		}

		/// <summary>
		/// Nalezena data, jsou dana sloupci <see cref="RecordResposeBase.Records"/> nebo zde, v jednom z <see cref="DataSet"/>.
		/// </summary>
		private DataTable _Table;

		public DataTable Table
		{
			get { return this._Table; }
			set { this._Table = value; }
		}

		/// <summary>
		/// Create new instant with default state
		/// </summary>
		public QuerySelectResponse()
			: base()
		{
		}

		/// <summary>
		/// Records are written when not null, then the table data when a table is set, then the
		/// error block.
		/// </summary>
		internal override void WriteMessageContent(XmlWriter writer)
		{
			base.WriteMessageContent(writer);
			if (this.Records != null)
				this.Records.Write(writer);
			if (Table != null)
				this._WriteTableData(writer);
			this.WriteError(writer);
		}

		/// <summary>
		/// Changes the caller's table in place: every column is switched to element mapping and
		/// string values are cleaned. Table.DataSet must be set and carry one of the three known
		/// names, or _IsSchemaIncluded throws InvalidOperationException.
		/// </summary>
		private void _WriteTableData(XmlWriter writer)
		{
			foreach (DataColumn col in Table.Columns)
			{
				col.ColumnMapping = MappingType.Element;
			}

			XmlWriteMode xmlWriteMode;
			if (this._IsSchemaIncluded())
				xmlWriteMode = XmlWriteMode.WriteSchema;
			else
				xmlWriteMode = XmlWriteMode.IgnoreSchema;

			// Only string columns are scanned; each value that is neither null nor DBNull is
			// replaced by its text with invalid XML characters removed by
			// Strings.RemoveInvalidXmlChars.
			foreach (System.Data.DataColumn col in this.Table.Columns)
			{
				if (col.DataType == typeof(string))
				{
					for (int rowIndex = 0; rowIndex < this.Table.Rows.Count; rowIndex++)
					{
						if (this.Table.Rows[rowIndex][col.Ordinal] != null && this.Table.Rows[rowIndex][col.Ordinal] != DBNull.Value)
						{
							this.Table.Rows[rowIndex][col.Ordinal]
								= this._RemoveInvalidXmlChars(this.Table.Rows[rowIndex][col.Ordinal].ToString());
						}
					}

				}
			}
			// The whole owning DataSet is written, so any other tables it holds are written too.
			this.Table.DataSet.WriteXml(writer, xmlWriteMode);
		}

		/// <summary>
		/// Zahazuje neplatné znaky. Redukuje řetězce s tímto nevalidním textem.
		/// </summary>
		/// <param name="text">Řetězec k prohledání. </param>
		/// <returns>Řetezec bez nevalidního textu</returns>
		private string _RemoveInvalidXmlChars(string text)
		{
			return Strings.RemoveInvalidXmlChars(text);
		}

		internal override void OnNonRecordElement(object? sender, NonRecordElementReadEventArgs e)
		{
			// DETAIL and the data set cases return directly so the skip at the end runs only for
			// unknown elements.
			switch (e.Reader.Name)
			{
				case "DETAIL":
					this.ReadDetailElementWithError(e.Reader);
					return;

				case "DATASET":
				case "SCHEMEDDATASET":
				case "ADORECORDSET":
					// Naming the DataSet after the element keeps the name that _IsSchemaIncluded
					// later uses to decide whether a schema is written.
					var dataSet = new DataSet(e.Reader.Name);
					// An empty element has no content for ReadXml, so an empty table is attached
					// and Read moves the reader past the element.
					if (e.Reader.IsEmptyElement)
					{
						this.Table = new DataTable();
						dataSet.Tables.Add(this.Table);
						e.Reader.Read();
					}
					else
					{
						dataSet.ReadXml(e.Reader);
						// Takes the first table, so the content must produce at least one table.
						this.Table = dataSet.Tables[0];
					}
					return;
			}
			XmlReadingSupport.SkipCurrentElement(e.Reader);
		}

		/// <summary>
		/// Zjistí, zda je schéma součástí Table.DataSet. Explicitně přidaná schéma se serializačním typem SchemeTable nebudou
		/// při serializaci vlastní schéma neobsahovat.
		/// </summary>
		private bool _IsSchemaIncluded()
		{
			// Example: a data set named DATASET returns false and is written with IgnoreSchema;
			// SCHEMEDDATASET or ADORECORDSET returns true and gets WriteSchema; any other name
			// throws.
			string dataSetName = this.Table.DataSet.DataSetName;
			switch (dataSetName)
			{
				case QuerySelectRequest.DatasetNameForTableResultType:
					return false;
				case QuerySelectRequest.DatasetNameForSchemedTableResultType:
				case QuerySelectRequest.DatasetNameForSchemedTableResultType_obsolete:
					return true;
			}
			throw new InvalidOperationException();
		}
	}

	#endregion

	#region [DeleteRequest a DeleteResponse]

	/// <summary>
	/// Pozadavek na smazani datoveho zaznamu
	/// </summary>
	public sealed class DeleteRequest : ServiceGateRequest<DeleteResponse>
	{

		public const string RootElementName = "DELETE";

		public override string GetRootElementName()
		{
			return RootElementName;
		}


		/// <summary>
		/// Zakaz business logiky
		/// </summary>
		private bool _DisableBusinessLogic;

		public bool DisableBusinessLogic { get { return _DisableBusinessLogic; } set { _DisableBusinessLogic = value; } }

		/// <summary>
		/// Pole zaznamu ke smazani.
		/// </summary>
		private DataRecordList _Records = new DataRecordList();

		public DataRecordList Records { get { return _Records; } set { _Records = value; } }

		private FilterList _Filters = new FilterList();

		public FilterList Filters { get { return _Filters; } set { _Filters = value; } }

		/// <summary>
		/// Create new instant with default state
		/// </summary>
		public DeleteRequest()
			: base()
		{
		}

		/// <summary>
		/// Create new instant for single record
		/// </summary>
		public DeleteRequest(DataRecord record)
			: this()
		{
			this._Records.Add(record);
		}

		/// <summary>
		/// Create new instant for record list
		/// </summary>
		public DeleteRequest(DataRecordList records)
			: this()
		{
			this._Records.AddRange(records);
		}

		internal override void ReadMessageContent(XmlReader reader)
		{
			// Same shared loop as RetrieveRequest, so RELATED children are parsed and dropped, and
			// an existing HttpContextInfo is kept when none is read.
			RecordMessagesHelper.ReadRequestContent(reader, this.Filters, this.Records, out HttpContextInfo httpContextInfo);
			if (httpContextInfo != null)
				this.HttpContextInfo = httpContextInfo;
		}

		internal override void ReadRootAttributes(XmlReader reader)
		{
			base.ReadRootAttributes(reader);
			// Only disableBusinessLogic is read beyond the base attributes; when absent it becomes
			// false.
			this.DisableBusinessLogic = XmlGateConvert.ToBoolean(reader.GetAttribute("disableBusinessLogic"), false);
		}

		internal override void WriteMessageContent(XmlWriter writer)
		{
			Records.Write(writer);
			Filters.Write(writer);
			if (this.HttpContextInfo != null)
				this.HttpContextInfo.Write(writer);
		}

		internal override void WriteRootAttributes(XmlWriter writer)
		{
			base.WriteRootAttributes(writer);
			// Written only when true, so false round-trips as an absent attribute.
			if (this.DisableBusinessLogic)
				writer.WriteAttributeString("disableBusinessLogic", XmlGateConvert.FromBoolean(this.DisableBusinessLogic));
		}
	}

	/// <summary>
	/// Odpoved na pozadavek na smazani datoveho zaznamu v systemu.
	/// </summary>
	public sealed class DeleteResponse : RecordResposeBase
	{

		public const string RootElementName = "DELETERESULT";

		public override string GetRootElementName()
		{
			return RootElementName;
		}

		/// <summary>
		/// Create new instant with default state
		/// </summary>
		public DeleteResponse()
			: base()
		{
		}


		internal override void OnNonRecordElement(object? sender, NonRecordElementReadEventArgs e)
		{
			// Only DETAIL is handled; for any other element name the handler returns without
			// moving the reader.
			switch (e.Reader.Name)
			{
				case "DETAIL":
					this.ReadDetailElementWithError(e.Reader);
					return;
			}
		}

		internal override void WriteMessageContent(XmlWriter writer)
		{
			base.WriteMessageContent(writer);
			// Output order: records, then the error block.
			Records.Write(writer);
			this.WriteError(writer);
		}

		/// <summary>
		/// Builds a replication request with the Delete action from this response's records and its
		/// DatabaseId.
		/// </summary>
		internal UpdateReplicationStateRequest ToUpdateReplicationStateRequest()
		{
			UpdateReplicationStateRequest request = new UpdateReplicationStateRequest();
			request.Action = ReplicationAction.Delete;
			request.DestinationDatabaseId = DatabaseId;
			request.Records = this.Records;
			return request;
		}

	}

	#endregion
}
