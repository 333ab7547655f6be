/*
 * Round-trip tests for function, workflow, user-action, user-info and period-info messages. Each
 * message is written with BuildOutput and parsed back with ServiceGateMessage.GetFromXml. Then its
 * fields are compared, or hand-written XML is parsed, to pin down defaults, type conversions and
 * which elements are left out. The RoundTrip helper does the write-and-parse step and checks that
 * the concrete message type survives. Other tests check that a wrong layout makes parsing throw
 * ServiceGateException.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Http;
using Velmetia.WS.ServiceGate;
using Xunit;

namespace ServiceGate.Tests
{
	public class FunctionWorkflowTests
	{
		/// <summary>
		/// Serializes the message and parses the text back, failing the test unless the parsed
		/// object is exactly of type T rather than a base or sibling message type.
		/// </summary>
		static T RoundTrip<T>(ServiceGateMessage message) where T : ServiceGateMessage
		{
			return Assert.IsType<T>(ServiceGateMessage.GetFromXml(message.BuildOutput()));
		}

		/// <summary>
		/// Builds a one-row table named RESULT with a string column and an int column. Tests use
		/// the table name, the row values and the int type to check that DataTable content survives
		/// serialization.
		/// </summary>
		static DataTable NewTable()
		{
			var table = new DataTable("RESULT");
			table.Columns.Add("NAME", typeof(string));
			table.Columns.Add("QTY", typeof(int));
			table.Rows.Add("bolt", 4);
			return table;
		}

		// RunFunction request and response.
		[Fact]
		public void RunFunctionRequestAndResponseRoundTrip()
		{
			// The request sets nearly every optional field so that a single round trip covers the
			// whole RunFunction request layout.
			var request = new RunFunctionRequest
			{
				Function = new FunctionIdentification(12, "CreateShortName"),
				FolderId = 7,
				TargetFolderId = 8,
				ApplyFilterToSlaves = true,
				ReturnAuditlogDetail = ReturnAuditlogDetailType.All,
				StoredParams = new InputFunctionStoredParams(44),
				UserData = new FunctionUserData(),
				SourceDatabaseId = 3,
			};
			// SetItem takes the int 3 with the trigger flag on; after the round trip the value
			// comes back as the string "3", so parameter values travel as text.
			request.Params.SingleRow.SetItem("QTY", 3, true);
			// A parameter value can itself be a DataRecord, and GetItem returns it as a DataRecord
			// again rather than as text.
			request.Params.SingleRow.SetItem("SOURCE", new DataRecord(10, 20));
			request.Records.Add(new DataRecord(12, 1));
			request.OutputFiles.Add(new FunctionOutputFileDefinition(true, "out/report.pdf"));
			// The user data holds XML; it comes back re-serialized (a space appears before "/>"),
			// so tests compare against the normalized form, not the input string.
			request.UserData.SetXml("<cfg a=\"1\"/>");

			var read = RoundTrip<RunFunctionRequest>(request);
			// The two-argument FunctionIdentification constructor fills the class id and action
			// name; the function id stays 0, as the first tuple item shows.
			Assert.Equal((0, 12, "CreateShortName"), (read.Function.FunctionId, read.Function.ClassId, read.Function.ActionName));
			Assert.Equal((7, 8, true, ReturnAuditlogDetailType.All, 3), (read.FolderId, read.TargetFolderId, read.ApplyFilterToSlaves, read.ReturnAuditlogDetail, read.SourceDatabaseId));
			// Parameter order is kept: items read back in the order they were set.
			Assert.Equal(new[] { "QTY", "SOURCE" }, read.Params.SingleRow.Items.Select(i => i.Name));
			Assert.Equal(("3", true), (read.Params.SingleRow["QTY"].Value, read.Params.SingleRow["QTY"].TriggerEvents));
			var source = Assert.IsType<DataRecord>(read.Params.SingleRow.GetItem("SOURCE"));
			Assert.Equal((10, 20), (source.ClassId, source.RecordNumber));
			// StoredParams built from 44 reads back as a record whose record number is 44; the
			// class number is supplied by the stored-params type itself, not by the test.
			Assert.Equal((1496, 44), (read.StoredParams.Record.ClassId, read.StoredParams.Record.RecordNumber));
			Assert.Equal(1, Assert.Single(read.Records).RecordNumber);
			var outputFile = Assert.Single(read.OutputFiles);
			Assert.Equal((true, "out/report.pdf"), (outputFile.ReturnFileContent, outputFile.ServerFileName));
			Assert.Equal("<cfg a=\"1\" />", read.UserData.GetXml());

			// CreateResponseInstance gives the response type matching this request, so the test
			// gets a RunFunctionResponse without naming the pairing itself.
			var response = Assert.IsType<RunFunctionResponse>(request.CreateResponseInstance());
			response.GetDataFromClient = true;
			response.DataFromClientParams = new List<ServerTempFileInfo> { new ServerTempFileInfo("f1", "/tmp/f1", "crc1") };
			response.SourceRecords.Add(new DataRecord(12, 1));
			response.ResultedRecords.Add(new DataRecord(12, 2));
			response.OutputParams = new OutputFunctionParams { Table = NewTable() };
			// One item carries only a record and the other only tables, so the read side must keep
			// an absent part as null rather than empty.
			response.StoredProcedureResult = new FunctionStoredProcedureResult
			{
				Items = new FunctionStoredProcedureResultItemList
				{
					new FunctionStoredProcedureResultItem { Record = new DataRecord(12, 3) },
					new FunctionStoredProcedureResultItem { Tables = new DatastoreList<DataTable> { NewTable() } },
				}
			};
			response.OutputFiles.Add(new FunctionOutputFile { ServerFileName = "out/report.pdf", FileContent = new byte[] { 1, 2, 3 } });
			response.UserData = new FunctionUserData();
			response.UserData.SetBinaryData(new byte[] { 9, 8 });
			// The audit log entry covers a timestamp, enum values and a referenced record, so each
			// kind of field is checked on the way back.
			response.Auditlog = new Auditlog
			{
				AuditlogId = 5,
				State = AuditlogState.Warning,
				Entries = new AuditlogEntryList
				{
					new AuditlogEntry { AuditlogEntryId = 1, When = new DateTime(2024, 5, 6, 7, 8, 9), Severity = AuditlogEntrySeverity.Warning, Level = AuditlogEntryLevel.Attribute, Message = "Qty low", ReferencedRecord = new DataRecord(12, 1) },
				}
			};

			var readResponse = RoundTrip<RunFunctionResponse>(response);
			// State is checked as Success even though the test never sets it on the response, so
			// that value comes from the response instance itself.
			Assert.Equal(ResponseState.Success, readResponse.State);
			Assert.True(readResponse.GetDataFromClient);
			var tempFile = Assert.Single(readResponse.DataFromClientParams);
			Assert.Equal(("f1", "/tmp/f1", "crc1"), (tempFile.FileId, tempFile.ServerTempFilePath, tempFile.ServerContentCRC));
			Assert.Equal(1, Assert.Single(readResponse.SourceRecords).RecordNumber);
			Assert.Equal(2, Assert.Single(readResponse.ResultedRecords).RecordNumber);
			// The table keeps its name and the int column comes back boxed as int 4, not as text,
			// unlike function params.
			Assert.Equal(("RESULT", "bolt", 4), (readResponse.OutputParams.Table.TableName, readResponse.OutputParams.Table.Rows[0]["NAME"], readResponse.OutputParams.Table.Rows[0]["QTY"]));
			var items = readResponse.StoredProcedureResult.Items;
			Assert.Equal(2, items.Count);
			// An item written with only a record reads back with Tables null; the next lines show
			// the reverse for the tables-only item.
			Assert.Equal((3, null), (items[0].Record.RecordNumber, items[0].Tables));
			Assert.Null(items[1].Record);
			Assert.Equal(4, Assert.Single(items[1].Tables).Rows[0]["QTY"]);
			var file = Assert.Single(readResponse.OutputFiles);
			Assert.Equal("out/report.pdf", file.ServerFileName);
			Assert.Equal(new byte[] { 1, 2, 3 }, file.FileContent);
			Assert.Equal(new byte[] { 9, 8 }, readResponse.UserData.GetBinaryData());
			Assert.Equal((5, AuditlogState.Warning), (readResponse.Auditlog.AuditlogId, readResponse.Auditlog.State));
			var entry = Assert.Single(readResponse.Auditlog.Entries);
			Assert.Equal((1, new DateTime(2024, 5, 6, 7, 8, 9), AuditlogEntrySeverity.Warning, AuditlogEntryLevel.Attribute, "Qty low", 12),
				(entry.AuditlogEntryId, entry.When, entry.Severity, entry.Level, entry.Message, entry.ReferencedRecord.ClassId));
		}

		// WorkflowMenu and RunWorkflowAction.
		[Fact]
		public void WorkflowRequestsAndResponsesRoundTrip()
		{
			// The constructor's single record lands in Records, and ReturnMassMenu survives the
			// round trip.
			var menuRequest = RoundTrip<WorkflowMenuRequest>(new WorkflowMenuRequest(new DataRecord(30, 5)) { ReturnMassMenu = true });
			Assert.True(menuRequest.ReturnMassMenu);
			Assert.Equal((30, 5), (Assert.Single(menuRequest.Records).ClassId, menuRequest.Records[0].RecordNumber));

			// The arguments are action id, input comment, record and the flag read back as
			// ReturnNewActionMenu.
			var runRequest = new RunWorkflowActionRequest(17, "approved", new DataRecord(30, 5), true);
			runRequest.Functions.Add(new WorkflowFunctionDefinition("OpenInvoice"));
			var readRun = RoundTrip<RunWorkflowActionRequest>(runRequest);
			Assert.Equal((17, "approved", true), (readRun.Action.ActionId, readRun.Action.InputComment, readRun.ReturnNewActionMenu));
			Assert.Equal(5, Assert.Single(readRun.Records).RecordNumber);
			Assert.Equal("OpenInvoice", Assert.Single(readRun.Functions).Name);

			// The first menu uses a single RECORD; the second has no RECORD but a RECORDS list,
			// the mass form that the assertions below check for.
			var menuResponse = Assert.IsType<WorkflowMenuResponse>(ServiceGateMessage.GetFromXml(
				"<WORKFLOWMENURESULT STATE=\"SUCCESS\" DATABASENUMBER=\"1\"><actionMenus>" +
				"<actionMenu><RECORD CLASSID=\"30\" ID=\"5\"/><actions><action id=\"17\"/><action id=\"18\" inputcomment=\"why\"/></actions></actionMenu>" +
				"<actionMenu><actions/><RECORDS><RECORD CLASSID=\"30\" ID=\"6\"/><RECORD CLASSID=\"30\" ID=\"7\"/></RECORDS></actionMenu>" +
				"</actionMenus></WORKFLOWMENURESULT>"));
			Assert.Equal(2, menuResponse.ActionMenus.Count);
			var single = menuResponse.ActionMenus[0];
			// IndexOf searches by action id, so 18 is found at position 1; the second action also
			// keeps its inputcomment.
			Assert.Equal((5, 2, 1, "why"), (single.Record.RecordNumber, single.Actions.Count, single.Actions.IndexOf(18), single.Actions[1].InputComment));
			// An action id that is not in the list yields -1 rather than throwing.
			Assert.Equal(-1, single.Actions.IndexOf(99));
			var mass = menuResponse.ActionMenus[1];
			// A mass menu has a null Record, and its empty actions element still reads as an empty
			// list, not null.
			Assert.Equal((null, 0), (mass.Record, mass.Actions.Count));
			Assert.Equal(new[] { 6, 7 }, mass.Records.Select(r => r.RecordNumber));

			// The parsed menus are reused as is, showing that RunWorkflowActionResponse writes the
			// same action-menu structure that WorkflowMenuResponse reads.
			var runResponse = new RunWorkflowActionResponse { State = ResponseState.Success, ActionMenus = menuResponse.ActionMenus };
			var readRunResponse = RoundTrip<RunWorkflowActionResponse>(runResponse);
			Assert.Equal(new[] { 17, 18 }, readRunResponse.ActionMenus[0].Actions.Select(a => a.ActionId));
			Assert.Equal(new[] { 6, 7 }, readRunResponse.ActionMenus[1].Records.Select(r => r.RecordNumber));
		}

		[Fact]
		public void UserActionRequestKeepsMessageAndHttpContext()
		{
			var userAction = new UserActionRequest();
			userAction.Message.SetXml("<note>hello</note>");
			// SetHttpContext takes details such as the trace identifier from the HTTP context;
			// after the round trip they are available through HttpContextInfo.
			userAction.SetHttpContext(new DefaultHttpContext { TraceIdentifier = "trace-1" });
			var read = RoundTrip<UserActionRequest>(userAction);
			Assert.Equal(("<note>hello</note>", "trace-1"), (read.Message.GetXml(), read.HttpContextInfo.TraceIdentifier));
		}

		// UserAction, UserInfo, PeriodInfo.
		[Fact]
		public void UserActionUserInfoAndPeriodInfoRoundTrip()
		{
			var userAction = new UserActionRequest();
			userAction.Message.SetXml("<note to=\"all\">hello</note>");
			// An XML message with an attribute survives unchanged, byte for byte, unlike the
			// self-closing user data checked earlier.
			Assert.Equal("<note to=\"all\">hello</note>", RoundTrip<UserActionRequest>(userAction).Message.GetXml());
			// A bare USERACTIONRESULT with only state and database number is enough to give a
			// UserActionResponse.
			Assert.Equal(ResponseState.Success, Assert.IsType<UserActionResponse>(ServiceGateMessage.GetFromXml("<USERACTIONRESULT STATE=\"SUCCESS\" DATABASENUMBER=\"1\"/>")).State);

			// The first attribute's value has a character outside the Basic Multilingual Plane to
			// check that surrogate pairs survive; the second has no value at all.
			var userInfo = new UserInfoRequest { Include = new Include(new[] { new ExplicitAtrribute("CODE", "X\U0001F600"), new ExplicitAtrribute("NAME") }) };
			var readInfo = RoundTrip<UserInfoRequest>(userInfo);
			Assert.Equal(new[] { "CODE", "NAME" }, readInfo.Include.ExplicitAttributes.Select(a => a.AttributeName));
			// An attribute built without a value reads back as DBNull.Value, not null or an empty
			// string.
			Assert.Equal(new object[] { "X\U0001F600", DBNull.Value }, readInfo.Include.ExplicitAttributes.Select(a => a.AttributeValue));
			var infoResponse = Assert.IsType<UserInfoResponse>(ServiceGateMessage.GetFromXml(
				"<USERINFORESULT STATE=\"SUCCESS\" DATABASENUMBER=\"1\"><USERINFO userId=\"7\" userLogin=\"jd\" userName=\"John\" name=\"John Doe\" systemRole=\"admin\" " +
				"email=\"jd@example.com\" givenName=\"John\" surname=\"Doe\" version=\"46.24.50\">" +
				"<include><explicitAttributes><explicitAttribute attributeName=\"CODE\" attributeValue=\"X\"/></explicitAttributes></include></USERINFO></USERINFORESULT>"));
			var infoBack = RoundTrip<UserInfoResponse>(infoResponse);
			// Every USERINFO attribute maps to a string property, including the numeric-looking
			// user id and version, which stay text.
			Assert.Equal(("7", "jd", "John", "John Doe", "admin", "jd@example.com", "John", "Doe", "46.24.50"),
				(infoBack.UserId, infoBack.UserLogin, infoBack.UserName, infoBack.Name, infoBack.SystemRole, infoBack.Email, infoBack.GivenName, infoBack.Surname, infoBack.Version));
			Assert.Equal("X", Assert.Single(infoBack.Include.ExplicitAttributes).AttributeValue);

			var periodRequest = new PeriodInfoRequest();
			periodRequest.RetrievalRange.Include = PeriodDataScope.Selected;
			// The record period is a long literal value; the check is only that it comes back
			// unchanged, with Start left null.
			periodRequest.RecordPeriodsList.Add(new RecordPeriodInfo { Kind = "Accounting", RecordPeriod = "0x" + new string('a', 64) });
			var readPeriods = RoundTrip<PeriodInfoRequest>(periodRequest);
			Assert.Equal(PeriodDataScope.Selected, readPeriods.RetrievalRange.Include);
			var period = Assert.Single(readPeriods.RecordPeriodsList);
			Assert.Equal(("Accounting", "0x" + new string('a', 64), null), (period.Kind, period.RecordPeriod, period.Start));

			// The current period has no Kind attribute, while the custom one names its kind
			// explicitly.
			var periodResponse = Assert.IsType<PeriodInfoResponse>(ServiceGateMessage.GetFromXml(
				"<PERIODINFORESULT STATE=\"SUCCESS\" DATABASENUMBER=\"1\">" +
				"<CURRENTRECORDPERIODSINFOS><RECORDPERIODINFO Reference=\"R1\" Name=\"2024\" RecordPeriod=\"2024\" Start=\"2024-01-01 00:00:00\" End=\"2024-12-31 00:00:00\"/></CURRENTRECORDPERIODSINFOS>" +
				"<CUSTOMRECORDPERIODSINFOS><RECORDPERIODINFO Reference=\"H1\" Kind=\"HumanResources\" RecordPeriod=\"2024-01-31\"/></CUSTOMRECORDPERIODSINFOS>" +
				"</PERIODINFORESULT>"));
			var periodBack = RoundTrip<PeriodInfoResponse>(periodResponse);
			var current = Assert.Single(periodBack.CurrentRecordPeriodsInfoList);
			// A current period with no Kind reads as "Calendar", and Start/End are parsed from the
			// space-separated date-time text into DateTime values.
			Assert.Equal(("R1", "Calendar", new DateTime(2024, 1, 1), new DateTime(2024, 12, 31)), (current.Reference, current.Kind, current.Start, current.End));
			Assert.Equal("HumanResources", Assert.Single(periodBack.CustomRecordPeriodsInfoList).Kind);
			// The general period list is empty, not null, when its element is absent.
			Assert.Empty(periodBack.RecordPeriodsInfoList);
		}

		[Fact]
		public void FunctionParamsComeFromRootAttributesOrParamsElementButNotBoth()
		{
			// Root attributes other than the function, folder and source-database ones become
			// parameters in document order; the empty NOTE becomes DBNull.Value.
			var request = Assert.IsType<RunFunctionRequest>(ServiceGateMessage.GetFromXml(
				"<RUN FUNCTIONID=\"5\" FOLDERID=\"2\" SourceDatabaseNumber=\"4\" QTY=\"3\" NOTE=\"\"/>"));
			Assert.Equal((5, 2, 4), (request.Function.FunctionId, request.FolderId, request.SourceDatabaseId));
			Assert.Equal(new[] { "QTY", "NOTE" }, request.Params.SingleRow.Items.Select(i => i.Name));
			Assert.Equal(new object[] { "3", DBNull.Value }, request.Params.SingleRow.Items.Select(i => i.Value));

			// Parameters given both as extra root attributes and in a params element cannot be
			// merged, so parsing throws.
			Assert.Throws<ServiceGateException>(() => ServiceGateMessage.GetFromXml(
				"<RUN FUNCTIONID=\"5\" QTY=\"3\"><params><rows><row><QTY>4</QTY></row></rows></params></RUN>"));
		}

		[Fact]
		public void FunctionParamRowsAndDataItems()
		{
			var table = NewTable();
			table.Rows.Add(DBNull.Value, 5);
			// FromDataTable turns each table row into a parameter row; the true flag shows up as
			// TriggerEvents on the read items.
			var request = new RunFunctionRequest { Function = new FunctionIdentification(5), Params = InputFunctionParams.FromDataTable(table, true) };
			// Adding an InputFile item is what the test expects to switch on both file-content
			// flags checked below.
			request.Params.Rows[0].SetItem("FILE", new InputFile { FileId = "F1", FileSize = 3, Content = new byte[] { 1, 2, 3 }, IsLastContent = false });

			var read = RoundTrip<RunFunctionRequest>(request).Params;
			Assert.Equal(2, read.Rows.Count);
			// Item lookup ignores case: "name" and "Qty" find columns written as NAME and QTY, and
			// the int 4 comes back as "4".
			Assert.Equal(new object[] { "bolt", "4" }, new[] { read.Rows[0]["name"].Value, read.Rows[0]["Qty"].Value });
			// The DBNull cell from the second table row is kept as DBNull.Value.
			Assert.Equal(DBNull.Value, read.Rows[1].GetItem("NAME"));
			Assert.True(read.Rows[1]["QTY"].TriggerEvents);
			Assert.True(read.FileContentIsUsed && read.FileContentFromClientIsUsed);
			// File content is also reachable by file id through FileContentTemporaryFiles, with
			// the bytes intact.
			Assert.Equal(new byte[] { 1, 2, 3 }, read.FileContentTemporaryFiles["F1"].Content);
			var content = new MemoryStream(new byte[] { 1, 2, 3 });
			// CalculateCrc returns a 32-character string and leaves the stream it reads still
			// readable.
			Assert.Equal(32, InputFile.CalculateCrc(content).Length);
			Assert.True(content.CanRead);
			// SingleRow needs exactly one row, so with two rows it throws instead of picking the
			// first.
			Assert.Throws<ServiceGateException>(() => read.SingleRow);
			// GetItem and the indexer both throw for a missing name rather than returning null.
			Assert.Throws<ServiceGateException>(() => read.Rows[0].GetItem("MISSING"));
			Assert.Throws<ServiceGateException>(() => read.Rows[0]["MISSING"]);

			// A params container with only an empty row is left out of the message.
			var empty = new RunFunctionRequest();
			empty.Params.SingleRow.Items.Clear();
			Assert.DoesNotContain("<params", empty.BuildOutput());
		}

		[Fact]
		public void StoredProcedureResultKindsReadFromXml()
		{
			// The XML holds a record item, a datastore item with two rows, an empty item, and
			// unknown note elements at two levels.
			var response = Assert.IsType<RunFunctionResponse>(ServiceGateMessage.GetFromXml(
				"<RUNRESULT STATE=\"SUCCESS\" DATABASENUMBER=\"1\" getDataFromClient=\"False\"><DETAIL/>" +
				"<storedProcedureResult><items>" +
				"<item><RECORD CLASSID=\"12\" ID=\"9\"/><note/></item>" +
				"<item><Datastores><Datastore TableName=\"T\"><Definition><Columns><Column Name=\"A\" DataType=\"string\"/></Columns></Definition>" +
				"<DataRows><DataRow A=\"x\"/><DataRow A=\"y\"/></DataRows></Datastore></Datastores></item>" +
				"<item/>" +
				"</items><note/></storedProcedureResult></RUNRESULT>"));
			// Unknown children (note) are skipped.
			var items = response.StoredProcedureResult.Items;
			Assert.Equal(3, items.Count);
			Assert.Equal((9, null), (items[0].Record.RecordNumber, items[0].Tables));
			// The datastore's tables can be looked up by table name, and the row values keep their
			// document order.
			Assert.Equal(new object[] { "x", "y" }, items[1].Tables["T"].Rows.Cast<DataRow>().Select(r => r[0]));
			Assert.Equal((null, null), (items[2].Record, items[2].Tables));

			// A result with no items gives Items null after the round trip, and unset OutputParams
			// stays null.
			var empty = RoundTrip<RunFunctionResponse>(new RunFunctionResponse { State = ResponseState.Success, StoredProcedureResult = new FunctionStoredProcedureResult() });
			Assert.Null(empty.StoredProcedureResult.Items);
			Assert.Null(empty.OutputParams);
		}

		[Theory]
		[InlineData(PeriodDataScope.All, false)]
		[InlineData(PeriodDataScope.Selected, true)]
		public void PeriodRetrievalRangeWritesOnlyNonDefaultScope(PeriodDataScope scope, bool written)
		{
			// All is the default scope and adds nothing to the XML; only Selected writes
			// include="selected", yet both cases read back to the scope that was set.
			var request = new PeriodInfoRequest();
			request.RetrievalRange.Include = scope;
			string xml = request.BuildOutput();
			Assert.Equal(written, xml.Contains("include=\"selected\""));
			Assert.Equal(scope, RoundTrip<PeriodInfoRequest>(request).RetrievalRange.Include);
		}

		[Fact]
		public void CurrentPeriodListsAcceptOnlyCalendarAndAccountingKinds()
		{
			var response = new PeriodInfoResponse();
			// The kind check ignores case ("accounting" is accepted), and the custom current list
			// takes a kind the plain current list would reject.
			response.CurrentRecordPeriodsInfoList.Add(new RecordPeriodInfo { Kind = "accounting" });
			response.CurrentCustomRecordPeriodsInfoList.Add(new RecordPeriodInfo { Kind = "HumanResources" });
			Assert.Throws<ServiceGateException>(() => response.RecordPeriodsInfoList.Add(new RecordPeriodInfo { Kind = "HumanResources" }));
			// The second item's kind is rejected, and the Single assertion below shows that the
			// first item of the range was not added either.
			Assert.Throws<ServiceGateException>(() => response.CurrentRecordPeriodsInfoList.AddRange(new[] { new RecordPeriodInfo { Kind = "Calendar" }, new RecordPeriodInfo { Kind = "Custom" } }));
			Assert.Single(response.CurrentRecordPeriodsInfoList);
			// The same kind rule applies when parsing, so a disallowed kind in the XML fails the
			// whole message.
			Assert.Throws<ServiceGateException>(() => ServiceGateMessage.GetFromXml(
				"<PERIODINFORESULT STATE=\"SUCCESS\" DATABASENUMBER=\"1\"><RECORDPERIODSINFOS><RECORDPERIODINFO Kind=\"Custom\"/></RECORDPERIODSINFOS></PERIODINFORESULT>"));
		}

		[Theory]
		[InlineData(typeof(RunFunctionResponse))]
		[InlineData(typeof(WorkflowMenuResponse))]
		[InlineData(typeof(RunWorkflowActionResponse))]
		[InlineData(typeof(UserActionResponse))]
		[InlineData(typeof(UserInfoResponse))]
		[InlineData(typeof(PeriodInfoResponse))]
		public void FailureResponsesCarryTheirError(Type responseType)
		{
			// Each response type must have a public parameterless constructor for Activator to
			// build it.
			var response = (ServiceGateResponse)Activator.CreateInstance(responseType);
			response.State = ResponseState.Failure;
			response.Error = new RequestProcessingError { Level = ErrorLevel.Application, Message = "boom", StackTrace = "at X" };
			var read = (ServiceGateResponse)ServiceGateMessage.GetFromXml(response.BuildOutput());
			Assert.IsType(responseType, read);
			Assert.Equal((ResponseState.Failure, ErrorLevel.Application, "boom", "at X"), (read.State, read.Error.Level, read.Error.Message, read.Error.StackTrace));
		}

		[Fact]
		public void WorkflowResultWithoutActionMenusIsRejected()
		{
			// A workflow result must contain action menus; without that element parsing throws.
			Assert.Throws<ServiceGateException>(() => ServiceGateMessage.GetFromXml("<WORKFLOWRESULT STATE=\"SUCCESS\" DATABASENUMBER=\"1\"/>"));
			// An empty comment and an empty function list are left out of a RunWorkflowAction request.
			string xml = new RunWorkflowActionRequest(3, "", new DataRecord(1, 2), false).BuildOutput();
			// A false flag with an empty comment gives a request that has neither attribute nor
			// functions element.
			Assert.DoesNotContain("inputcomment", xml);
			Assert.DoesNotContain("<functions", xml);
		}
	}
}
