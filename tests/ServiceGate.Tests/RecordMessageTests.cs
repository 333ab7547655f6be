/*
 * Tests the XML message layer in both directions. Requests built in code are serialized with
 * BuildOutput, parsed back through ServiceGateMessage.GetFromXml and serialized again, while
 * responses are parsed from hand-written XML strings. The RoundTrip helper carries most request
 * checks: a test passes only when the reparsed message has the expected concrete type and writes
 * identical XML. CreateOrder supplies one record that fills most record parts at once. The
 * remaining tests pin down details of reading and writing: slave-row action fallback, relation
 * orientation letters, key-data presets, element order, query-select periods, the period header
 * and empty index lists.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml;
using Microsoft.AspNetCore.Http;
using Velmetia.WS.ServiceGate;
using Xunit;

namespace ServiceGate.Tests
{
	public class RecordMessageTests
	{
		/// <summary>Writes the message, reads it back and checks that it writes the same XML again.</summary>
		private static T RoundTrip<T>(T message) where T : ServiceGateMessage
		{
			// Comparing the first and second outputs as strings, rather than field by field,
			// catches any part of the message the reader drops or the writer reorders.
			string xml = message.BuildOutput();
			// Assert.IsType fails unless the parser produced exactly T, so a wrong mapping from
			// root element to message type fails here rather than as a later cast error.
			T read = Assert.IsType<T>(ServiceGateMessage.GetFromXml(xml));
			// The reparsed copy is returned so callers can also check individual values on it.
			Assert.Equal(xml, read.BuildOutput());
			return read;
		}

		/// <summary>
		/// Shared response header attributes; DATABASENUMBER 3 is the value later expected from
		/// DatabaseId and from a replication request's DestinationDatabaseId.
		/// </summary>
		private const string Times = "START=\"2024-01-02 10:00:00\" STOP=\"2024-01-02 10:00:01\" DATABASENUMBER=\"3\"";

		/// <summary>A record with master attributes, a relation, slave rows, categories and key data items.</summary>
		private static DataRecord CreateOrder()
		{
			// Class 100 and record number 7 are the values the insert round trip checks, and the
			// reset test checks record number 7 again.
			var record = new DataRecord(100, 7)
			{
				Gunid = "G-7",
				Reference = "ORD-7",
				Name = RecordName.Null,
			};
			// The RecordReference preset is written as reference_subjektu, which the round-trip
			// assertion expects from KeyDataItems.ToString().
			record.IdentifierSettings.KeyDataItems = new KeyDataItemList(KeyDataItemPresets.RecordReference);
			// The angle brackets and ampersand check that attribute text is escaped on write and
			// restored on read.
			record.MasterRow.SetAttribute("popis", "first <order> & co");
			// The decimal must come back as exactly 12.5m through GetAttributeDecimal.
			record.MasterRow.SetAttribute("castka", 12.5m, true);
			// Relation 55 on the right side points at record number 3 of class 200, which is read
			// back through GetRelatedRecord(55, Right).
			record.MasterRow.SetRelation(55, RelationItemSide.Right, true, new DataRecord(200, 3));
			// The SlaveOrdinalNumber preset is written as cislo_radky.
			record.SlaveRows = new SlaveDataRowList { Action = SlaveDataRowAction.Update, KeyDataItems = new SlaveKeyDataItemList(SlaveKeyDataItemPresets.SlaveOrdinalNumber) };
			var row = new SlaveDataRow { SlaveId = 4, RowOrdinalNumber = 1 };
			row.SetAttribute("mnozstvi", 2);
			// This relation is addressed by name instead of by id, and its record is known only by
			// its reference.
			row.SetRelation("Vyrobek", new DataRecord { Reference = "P-1" });
			record.SlaveRows.Add(row);
			record.Categories = new CategoryItemList { new CategoryItem("A") { Name = "Alpha", ParentName = "Root" } };
			return record;
		}

		[Fact]
		public void RecordRequestsRoundTripAndResponsesAreRead()
		{
			// Every optional setting of the request is filled so that the round trip covers how
			// each one is serialized.
			var insert = new InsertUpdateRequest(CreateOrder())
			{
				Action = InsertUpdateAction.Update,
				CheckIntegrity = CheckIntegrityAction.Check,
				RetrieveRecordDataInResponse = true,
				RecordInResponseRetrievalRange = new RecordRetrievalRange { MasterOnly = true },
			};
			insert.RelatedRecords.Add(new DataRecord(300, 1));
			// RecordPeriod is kept as an opaque string; only Start is set, so End stays unset.
			insert.RecordPeriodsList.Add(new RecordPeriodInfo { Kind = "Accounting", RecordPeriod = "0x01", Start = new DateTime(2024, 1, 1) });
			InsertUpdateRequest readInsert = RoundTrip(insert);
			DataRecord order = readInsert.Records[0];
			// Name was RecordName.Null, so IsNull must still be true after the trip.
			Assert.Equal((100, 7, "G-7", "ORD-7", true), (order.ClassId, order.RecordNumber, order.Gunid.ToString(), order.Reference.ToString(), order.Name.IsNull));
			Assert.Equal("first <order> & co", order.MasterRow.GetAttributeString("popis"));
			Assert.Equal(12.5m, order.MasterRow.GetAttributeDecimal("castka"));
			Assert.Equal(3, order.MasterRow.GetRelatedRecord(55, RelationItemSide.Right).RecordNumber);
			Assert.Equal("reference_subjektu", order.IdentifierSettings.KeyDataItems.ToString());
			Assert.Equal((SlaveDataRowAction.Update, "cislo_radky", 2), (order.SlaveRows.Action, order.SlaveRows.KeyDataItems.ToString(), order.SlaveRows[0].GetAttributeInt32("mnozstvi")));
			Assert.Equal("P-1", order.SlaveRows[0].GetRelatedRecord("Vyrobek").Reference.ToString());
			Assert.Equal("Alpha", order.Categories[0].Name);
			Assert.Equal((InsertUpdateAction.Update, true, 300), (readInsert.Action, readInsert.RecordInResponseRetrievalRange.MasterOnly, readInsert.RelatedRecords[0].ClassId));
			Assert.Equal(new DateTime(2024, 1, 1), readInsert.RecordPeriodsList[0].Start);

			// A retrieve range that excludes categories and includes relations parsed from the
			// comma text "5,6"; only the identical-output check applies here.
			RoundTrip(new RetrieveRequest(new DataRecord(100, 7)) { RetrievalRange = new RecordRetrievalRange { ExcludeCategories = true, IncludedRelations = new IncludedRelationList("5,6") } });
			var range = new RecordRetrievalRange { ExcludedMasterAttributes = new ExcludedMasterAttributeList("popis"), ExcludedSlaveAttributes = new ExcludedSlaveAttributeList("mnozstvi") };
			// Reset sets both excluded-attribute lists back to null.
			range.Reset();
			Assert.Equal((null, null), (range.ExcludedMasterAttributes, range.ExcludedSlaveAttributes));
			// ArrayList's constructor takes an ICollection, so this checks that a DataRecordList
			// built from two records exposes a collection with count 2.
			Assert.Equal(2, new System.Collections.ArrayList(new DataRecordList(new[] { new DataRecord(100, 1), new DataRecord(100, 2) })).Count);
			Assert.True(RoundTrip(new DeleteRequest(new DataRecord(100, 7)) { DisableBusinessLogic = true }).DisableBusinessLogic);
			var select = new QuerySelectRequest { ResultType = QuerySelectResultType.Table, SelectCommand = "select 1", ClassId = 100 };
			select.RecordPeriodsList.Add(new RecordPeriodInfo { Kind = "Calendar", RecordPeriod = "2024" });
			// DataSetName is never set here, so its default DATASET is what survives the round
			// trip.
			Assert.Equal("DATASET", RoundTrip(select).DataSetName);

			// popis given as an XML attribute on RECORD and castka given as an ATTRIBUTE child are
			// both read as master attributes; RELATED holds the related records.
			var retrieved = Assert.IsType<RetrieveResponse>(ServiceGateMessage.GetFromXml(
				"<RETRIEVERESULT STATE=\"SUCCESS\" " + Times + "><RECORD CLASSID=\"100\" ID=\"7\" popis=\"x\"><ATTRIBUTE NAME=\"castka\">1</ATTRIBUTE></RECORD>" +
				"<RELATED><RECORD CLASSID=\"200\" ID=\"3\"/></RELATED></RETRIEVERESULT>"));
			Assert.Equal((ResponseState.Success, 3, "x", 200), (retrieved.State, retrieved.DatabaseId, retrieved.Records[0].MasterRow.GetAttributeString("popis"), retrieved.RelatedRecords[0].ClassId));
			// The UNKNOWN child element is skipped, so Assert.Single confirms that only the RECORD
			// was collected.
			var deleted = Assert.IsType<DeleteResponse>(ServiceGateMessage.GetFromXml("<DELETERESULT STATE=\"SUCCESS\" " + Times + "><RECORD ID=\"7\"/><UNKNOWN/></DELETERESULT>"));
			Assert.Equal(7, Assert.Single(deleted.Records).RecordNumber);
			// Each T child of DATASET becomes one table row, which gives 2 rows.
			var selected = Assert.IsType<QuerySelectResponse>(ServiceGateMessage.GetFromXml(
				"<QUERYSELECTRESULT STATE=\"SUCCESS\" " + Times + "><DATASET><T><A>1</A></T><T><A>2</A></T></DATASET></QUERYSELECTRESULT>"));
			Assert.Equal(2, selected.Table.Rows.Count);
			Assert.Contains("<DATASET>", selected.BuildOutput());
		}

		[Fact]
		public void MergeReplicationAndResetRoundTripAndResponsesAreRead()
		{
			var merge = new MergeRequest { DestinationRecord = new DataRecord(100, 1) };
			merge.SourceRecords.Add(new DataRecord(100, 2));
			merge.SourceRecords.Add(new DataRecord(100, 3));
			MergeRequest readMerge = RoundTrip(merge);
			// Both source records and the destination record number 1 must be read back.
			Assert.Equal((2, 1), (readMerge.SourceRecords.Count, readMerge.DestinationRecord.RecordNumber));

			var inserted = Assert.IsType<InsertUpdateResponse>(ServiceGateMessage.GetFromXml(
				"<INSERTUPDATERESULT STATE=\"SUCCESS\" " + Times + "><RECORD CLASSID=\"100\" ID=\"9\"/></INSERTUPDATERESULT>"));
			// CreateFromResponse takes the database number 3 and the records from the insert
			// response, and picks the InsertUpdate action for this response type.
			UpdateReplicationStateRequest replication = RoundTrip(UpdateReplicationStateRequest.CreateFromResponse(inserted));
			Assert.Equal((ReplicationAction.InsertUpdate, 3, 9), (replication.Action, replication.DestinationDatabaseId, replication.Records[0].RecordNumber));

			// A reset request carries class and folder identity plus records; its response is read
			// from a NEWRESULT root.
			var reset = new ResetRequest { ClassId = 100, ClassName = "Order", FolderId = 4, FolderName = "New" };
			reset.Records.Add(CreateOrder());
			ResetRequest readReset = RoundTrip(reset);
			Assert.Equal((100, "Order", 4, "New", 7), (readReset.ClassId, readReset.ClassName, readReset.FolderId, readReset.FolderName, readReset.Records[0].RecordNumber));

			// The SOURCE and DESTINATION wrappers decide which of the two lists a record lands in.
			var merged = Assert.IsType<MergeResponse>(ServiceGateMessage.GetFromXml(
				"<MERGERESULT STATE=\"SUCCESS\" " + Times + "><SOURCE><RECORD ID=\"2\"/></SOURCE><DESTINATION><RECORD ID=\"1\"/></DESTINATION></MERGERESULT>"));
			Assert.Equal((2, 1), (merged.SourceRecords[0].RecordNumber, merged.DestinationRecord.RecordNumber));
			// For a merge response, the same factory picks the Merge action.
			Assert.Equal(ReplicationAction.Merge, UpdateReplicationStateRequest.CreateFromResponse(merged).Action);
			// A FAIL state with a DETAIL element yields an error whose level comes from LEVEL and
			// whose message comes from errorMessage.
			var failed = Assert.IsType<UpdateReplicationStateResponse>(ServiceGateMessage.GetFromXml(
				"<UPDATERPLSTATERESULT STATE=\"FAIL\" " + Times + "><DETAIL LEVEL=\"APPLICATION\" errorMessage=\"locked\"/></UPDATERPLSTATERESULT>"));
			Assert.Equal((ErrorLevel.Application, "locked"), (failed.Error.Level, failed.Error.Message));
			var opened = Assert.IsType<ResetResponse>(ServiceGateMessage.GetFromXml("<NEWRESULT STATE=\"SUCCESS\" " + Times + "><RECORD CLASSID=\"100\"/></NEWRESULT>"));
			Assert.Equal(100, opened.Records[0].ClassId);
		}

		[Fact]
		public void UnitOfWorkAndResultResponse()
		{
			// A unit of work nests complete requests; reading it back must recreate each one with
			// its own concrete type, in order.
			var unit = new UnitOfWorkRequest();
			unit.ServiceGateRequestList.Add(new InsertUpdateRequest(CreateOrder()));
			unit.ServiceGateRequestList.Add(new DeleteRequest(new DataRecord(100, 8)));
			UnitOfWorkRequest readUnit = RoundTrip(unit);
			Assert.IsType<InsertUpdateRequest>(readUnit.ServiceGateRequestList[0]);
			Assert.Equal(8, Assert.IsType<DeleteRequest>(readUnit.ServiceGateRequestList[1]).Records[0].RecordNumber);
			// Only the request list is written, without the unit wrapper, to check that
			// ServiceGateMessageList can read that element on its own.
			var messages = new StringWriter();
			using (var writer = XmlWriter.Create(messages))
				unit.ServiceGateRequestList.Write(writer);
			using (var reader = XmlReader.Create(new StringReader(messages.ToString())))
			{
				// MoveToContent skips the XML declaration so the list constructor starts on the
				// root element.
				reader.MoveToContent();
				Assert.Equal(new[] { typeof(InsertUpdateRequest), typeof(DeleteRequest) }, new ServiceGateMessageList(reader).Select(m => m.GetType()));
			}

			// Nested results: the insert result carries an instance message with severity, row
			// number and record, and a record-rule message with a rule number.
			var done = Assert.IsType<UnitOfWorkResponse>(ServiceGateMessage.GetFromXml(
				"<UNITOFWORKRESULT STATE=\"SUCCESS\" " + Times + "><INSERTUPDATERESULT STATE=\"SUCCESS\" " + Times + "><RECORD ID=\"7\"/>" +
				"<RECORDPROCESSINGMESSAGES><INSTANCEPROCESSINGMESSAGES><INSTANCEPROCESSINGMESSAGE message=\"Price is low\" severity=\"Warning\" rowNumber=\"2\"><RECORD ID=\"7\"/></INSTANCEPROCESSINGMESSAGE></INSTANCEPROCESSINGMESSAGES>" +
				"<RECORDRULESPROCESSINGMESSAGES><RECORDRULESPROCESSINGMESSAGE message=\"Rule 4\" severity=\"Error\" recordRuleNumber=\"4\"/></RECORDRULESPROCESSINGMESSAGES></RECORDPROCESSINGMESSAGES>" +
				"</INSERTUPDATERESULT><DELETERESULT STATE=\"SUCCESS\" " + Times + "/></UNITOFWORKRESULT>"));
			var inserted = Assert.IsType<InsertUpdateResponse>(done.ServiceGateResponseList[0]);
			Assert.IsType<DeleteResponse>(done.ServiceGateResponseList[1]);
			InstanceProcessingMessage instanceMessage = inserted.RecordProcessingMessages.InstanceProcessingMessageList[0];
			Assert.Equal(("Price is low", RecordProcessingMessageType.Warning, 2, 7), (instanceMessage.Message, instanceMessage.Severity, instanceMessage.RowNumber.Value, instanceMessage.Record.RecordNumber));
			RecordRulesProcessingMessage ruleMessage = inserted.RecordProcessingMessages.RecordRulesProcessingMessageList[0];
			Assert.Equal((RecordProcessingMessageType.Error, 4), (ruleMessage.Severity, ruleMessage.RecordRuleNumber));
			// A response that holds processing messages must also rewrite identical XML after
			// being reparsed.
			Assert.Equal(inserted.BuildOutput(), ServiceGateMessage.GetFromXml(inserted.BuildOutput()).BuildOutput());

			var result = new ResultResponse { State = ResponseState.Failure, Error = new RequestProcessingError { Level = ErrorLevel.System, Message = "Session expired", StackTrace = "at X" } };
			ResultResponse readResult = RoundTrip(result);
			Assert.Equal((ErrorLevel.System, "Session expired", "at X"), (readResult.Error.Level, readResult.Error.Message, readResult.Error.StackTrace));
			// For a failure response whose error is left empty, BuildOutput throws
			// InvalidOperationException.
			Assert.Throws<InvalidOperationException>(() => new ResultResponse { State = ResponseState.Failure, Error = new RequestProcessingError() }.BuildOutput());
		}

		/// <summary>
		/// The action attribute is read first; otherwise the legacy flags ROWSADD and ROWSUPDATE
		/// give Insert and Update, accepting both yes and YES; with neither present the action is
		/// Replace.
		/// </summary>
		[Theory]
		[InlineData("action=\"insert\"", SlaveDataRowAction.Insert)]
		[InlineData("action=\"synchronize\"", SlaveDataRowAction.Synchronize)]
		[InlineData("ROWSADD=\"yes\"", SlaveDataRowAction.Insert)]
		[InlineData("ROWSUPDATE=\"YES\"", SlaveDataRowAction.Update)]
		[InlineData("", SlaveDataRowAction.Replace)]
		public void SlaveRowActionIsReadFromActionOrLegacyFlags(string attributes, SlaveDataRowAction expected)
		{
			var response = (RetrieveResponse)ServiceGateMessage.GetFromXml(
				"<RETRIEVERESULT STATE=\"SUCCESS\" " + Times + "><RECORD ID=\"1\"><SLAVES " + attributes + "><SLAVE ENTRYID=\"5\" mnozstvi=\"3\"/></SLAVES></RECORD></RETRIEVERESULT>");
			// ENTRYID is read as SlaveId, and the mnozstvi XML attribute is read as a slave
			// attribute.
			SlaveDataRowList slaves = response.Records[0].SlaveRows;
			Assert.Equal((expected, 5, "3"), (slaves.Action, slaves[0].SlaveId, slaves[0].GetAttributeString("mnozstvi")));
		}

		[Fact]
		public void SlaveRowActionNoneIsNotWrittenAndSynchronizeIs()
		{
			var record = new DataRecord(1, 1) { SlaveRows = new SlaveDataRowList() };
			// A new SlaveDataRowList defaults to Synchronize, and that value is written out.
			Assert.Contains("<SLAVES action=\"synchronize\"", new InsertUpdateRequest(record).BuildOutput());
			record.SlaveRows.Action = SlaveDataRowAction.None;
			// Without an action attribute the reader falls back to the legacy rule: replace.
			Assert.Equal(SlaveDataRowAction.Replace, RoundTripRecord(record).SlaveRows.Action);
		}

		/// <summary>
		/// Writes the record inside an InsertUpdateRequest, parses the output and returns its first
		/// record.
		/// </summary>
		private static DataRecord RoundTripRecord(DataRecord record)
		{
			return ((InsertUpdateRequest)ServiceGateMessage.GetFromXml(new InsertUpdateRequest(record).BuildOutput())).Records[0];
		}

		[Theory]
		[InlineData(RelationItemSide.Left, "L")]
		[InlineData(RelationItemSide.Right, "R")]
		public void RelationSideIsWrittenAsOrientation(RelationItemSide side, string orientation)
		{
			var record = new DataRecord(1, 1);
			// Two related records sit under one relation id and side; after reading, the
			// relation's action is Synchronize.
			record.MasterRow.SetRelation(9, side, new DataRecord(2, 2), new DataRecord(2, 3));
			Assert.Contains("ORIENTATION=\"" + orientation + "\"", new InsertUpdateRequest(record).BuildOutput());
			// Relations are keyed by id and side together, so both are needed for the lookup.
			RelationItem relation = RoundTripRecord(record).MasterRow.Relations[new RelationItemId(9, side)];
			Assert.Equal((side, 2, RelationItemAction.Synchronize), (relation.Side, relation.Records.Count, relation.Action));
		}

		[Fact]
		public void RelationReadingRejectsUnknownOrientationAndMissingRelationThrows()
		{
			// ORIENTATION accepts only L or R; any other letter stops parsing with
			// ArgumentException.
			Assert.Throws<ArgumentException>(() => ServiceGateMessage.GetFromXml(
				"<INSERTUPDATE><RECORD><RELATION RELID=\"1\" ORIENTATION=\"X\"/></RECORD></INSERTUPDATE>"));
			var record = RoundTripRecord(new DataRecord(1, 1));
			// Looking up an absent relation or attribute throws ServiceGateException instead of
			// returning null.
			Assert.Throws<ServiceGateException>(() => record.MasterRow.GetRelatedRecord("Owner"));
			Assert.Throws<ServiceGateException>(() => record.MasterRow.GetAttribute("missing"));
		}

		[Theory]
		[InlineData(KeyDataItemPresets.RecordName, "nazev_subjektu")]
		[InlineData(KeyDataItemPresets.RecordReference, "reference_subjektu")]
		public void KeyDataItemPresetsAreWrittenAsKeyAttributes(KeyDataItemPresets preset, string keyAttribute)
		{
			var record = new DataRecord(1, 0);
			record.IdentifierSettings.KeyDataItems = new KeyDataItemList(preset);
			Assert.Contains("keyAttributes=\"" + keyAttribute + "\"", new InsertUpdateRequest(record).BuildOutput());
			// The preset becomes a single key name at index 0 after reading.
			Assert.Equal(keyAttribute, RoundTripRecord(record).IdentifierSettings.KeyDataItems[0]);
		}

		[Fact]
		public void KeyDataItemListsSplitCommaTextAndRejectUnknownPresets()
		{
			// Entries are trimmed and empty ones dropped: "a, ,b," gives a and b.
			Assert.Equal("a,b", new KeyDataItemList("a, ,b,").ToString());
			Assert.Equal("x,y", new SlaveKeyDataItemList(" x,y ").ToString());
			// Preset values outside the enum are rejected by the constructor.
			Assert.Throws<InvalidOperationException>(() => new KeyDataItemList((KeyDataItemPresets)99));
			Assert.Throws<InvalidOperationException>(() => new SlaveKeyDataItemList((SlaveKeyDataItemPresets)99));
		}

		[Fact]
		public void RecordEntitiesKeepTheirDocumentOrder()
		{
			// The input holds a relation, categories, an attribute element and slaves in that
			// order, and the writer must keep that order.
			const string xml = "<INSERTUPDATE action=\"insertUpdate\"><RECORD ID=\"1\" kod=\"K\">" +
				"<RELATION RELID=\"3\" ORIENTATION=\"L\"/><Categories><Category><Notation>A</Notation></Category></Categories>" +
				"<ATTRIBUTE NAME=\"popis\">text</ATTRIBUTE><SLAVES action=\"insert\"/></RECORD></INSERTUPDATE>";
			string written = ServiceGateMessage.GetFromXml(xml).BuildOutput();
			int relation = written.IndexOf("<RELATION"), categories = written.IndexOf("<Categories"), attribute = written.IndexOf("NAME=\"popis\""), slaves = written.IndexOf("<SLAVES");
			Assert.True(relation < categories && categories < attribute && attribute < slaves, written);
			// The XML attribute kod of RECORD is read as a master attribute and written as an element.
			Assert.Contains("<ATTRIBUTE NAME=\"kod\">K</ATTRIBUTE>", written);
		}

		[Fact]
		public void RecordPeriodsAndDataSetNameSurviveQuerySelect()
		{
			var select = (QuerySelectRequest)ServiceGateMessage.GetFromXml(
				"<QUERYSELECT RESULTTYPE=\"ADORECORDSET\" SELECT=\"s\"><PERIODS><RECORDPERIODINFO Kind=\"Accounting\" RecordPeriod=\"0x1F\" End=\"2024-12-31 00:00:00\"/></PERIODS></QUERYSELECT>");
			// RESULTTYPE ADORECORDSET maps to SchemedTable and is also kept as DataSetName.
			Assert.Equal((QuerySelectResultType.SchemedTable, "ADORECORDSET"), (select.ResultType, select.DataSetName));
			RecordPeriodInfo period = RoundTrip(select).RecordPeriodsList[0];
			Assert.Equal(("Accounting", "0x1F", null, new DateTime(2024, 12, 31)), (period.Kind, period.RecordPeriod, period.Start, period.End));
			// An unknown result type stops the parse with ServiceGateException.
			Assert.Throws<ServiceGateException>(() => ServiceGateMessage.GetFromXml("<QUERYSELECT RESULTTYPE=\"CSV\"/>"));
		}

		[Fact]
		public void PeriodHeaderStripsHexPrefixOfCalendarAndAccountingPeriods()
		{
			var http = new DefaultHttpContext();
			// Two comma-separated Kind=value pairs; the 0x prefix is removed from each value,
			// which leaves the 64 letters.
			http.Request.Headers["ALTEVO-WebAPI-Period"] = "Calendar=0x" + new string('b', 64) + ",Accounting=0x" + new string('a', 64);
			var request = new InsertUpdateRequest();
			// SetHttpContext reads the period header into RecordPeriodsList, keeping the header
			// order.
			request.SetHttpContext(http);
			Assert.Equal(new[] { ("Calendar", new string('b', 64)), ("Accounting", new string('a', 64)) }, request.RecordPeriodsList.Select(p => (p.Kind, p.RecordPeriod)));
		}

		[Fact]
		public void EmptyIndexListIsReadBack()
		{
			var xml = new StringWriter();
			// What an empty list writes must read back as an empty list rather than fail.
			using (XmlWriter writer = XmlWriter.Create(xml)) new IndexList().Write(writer);
			using XmlReader reader = XmlReader.Create(new StringReader(xml.ToString()));
			reader.MoveToContent();
			Assert.Empty(new IndexList(reader));
		}
	}
}
