/*
 * Checks that the gateway's browse, print, retrieve and delete messages, their filters, and the
 * datastore writer and reader keep every value through XML. Most tests build a message and pass it
 * through RoundTrip, which writes it, parses it back into the expected class and writes it again.
 * The tests then compare fields on the parsed copy. Server answers are parsed from literal XML
 * instead. The datastore tests drive DatastoreWriter and DatastoreReader directly, reading through
 * ReaderOn. One theory feeds a condition of each kind and operator through the same filter path.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml;
using Velmetia.WS.ServiceGate;
using Xunit;

namespace ServiceGate.Tests
{
	public class BrowsePrintTests
	{
		/// <summary>
		/// Comparing the second XML text with the first catches a field that is read but not
		/// written back, or written in another form, which field checks alone would miss.
		/// Assert.IsType also fails if GetFromXml picks the wrong message class.
		/// </summary>
		static T RoundTrip<T>(ServiceGateMessage message) where T : ServiceGateMessage
		{
			string xml = message.BuildOutput();
			var read = Assert.IsType<T>(ServiceGateMessage.GetFromXml(xml));
			Assert.Equal(xml, read.BuildOutput());
			return read;
		}

		/// <summary>
		/// Whitespace nodes are skipped and MoveToContent passes the XML declaration the writer
		/// puts first, so the datastore reader starts on the first element.
		/// </summary>
		static XmlReader ReaderOn(string xml)
		{
			var reader = XmlReader.Create(new StringReader(xml), new XmlReaderSettings { IgnoreWhitespace = true });
			reader.MoveToContent();
			return reader;
		}

		[Fact]
		public void BrowseRequestAndResponseRoundTrip()
		{
			// Giving a BrowseId makes this an id-defined lookup, as the BrowseLookup check below
			// shows; both include flags are set so that losing either fails the check.
			var request = new BrowseRequest(5, new BrowseId(BrowseType.Custom, 3)) { IncludeColumnInfo = true, IncludeTotalRowCount = true };
			request.Bounds = new BrowseRetrievalBounds { LowerBound = 11, UpperBound = 20 };
			request.BaseFilterArguments = new FilterArgumentList { new Argument("year", 2024) };
			request.Filter = new Filter(12);
			request.Filter.Definition.AddConditionOnAttribute("Name", new LikeCondition(LikeOperator.StartsWith, "Ve"));
			request.RowFilter = new RowFilter(12) { Operator = LogicalOperator.Or };
			request.RowFilter.AddConditionOnAttribute("State", new CompareCondition(CompareOperator.Equal, "A"));
			request.RowFilter.AddConditionOnAttribute("State", new CompareCondition(CompareOperator.Equal, "B"));
			// Two sort columns in opposite directions, so a lost direction or a swapped order
			// fails the ordered comparison below.
			request.SortOrder = new BrowseSortOrder(new[] { new BrowseSortColumn("Name", SortingDirection.Descending), new BrowseSortColumn("Id", SortingDirection.Ascending) });

			var read = RoundTrip<BrowseRequest>(request);
			Assert.Equal((5, BrowseLookupType.IdDefined, BrowseType.Custom, 3), (read.FolderId, read.BrowseLookup, read.BrowseId.BrowseType, read.BrowseId.BrowseNumber));
			Assert.Equal((11, 20, true, true), (read.Bounds.LowerBound, read.Bounds.UpperBound, read.IncludeColumnInfo, read.IncludeTotalRowCount));
			var bounds = new BrowseRetrievalBounds { LowerBound = 10, UpperBound = 19 };
			// Moving rows 10 to 19 back gives 1 to 10 rather than 0 to 9: here the lower bound
			// stops at 1 and the window keeps its width of ten rows.
			bounds.MoveToPrevious();
			Assert.Equal((1, 10), (bounds.LowerBound, bounds.UpperBound));
			// The integer argument comes back as the text "2024", so argument values are compared
			// as strings after reading.
			Assert.Equal(("year", "2024"), (read.BaseFilterArguments[0].Name, read.BaseFilterArguments[0].Value));
			Assert.Equal("Ve", ((LikeCondition)Assert.Single(read.Filter.Definition.FilterItems).Condition).Value);
			Assert.Equal((LogicalOperator.Or, 2), (read.RowFilter.Operator, read.RowFilter.FilterItems.Count));
			Assert.Equal(new[] { ("Name", SortingDirection.Descending), ("Id", SortingDirection.Ascending) },
				read.SortOrder.SortColumns.Select(c => (c.ColumnName, c.Direction)));

			// The same browse definition serves the RunFunction side.
			var definition = new BrowseDataDefinition(5, BrowseLookupType.NameDefined) { Filter = request.Filter, SortOrder = request.SortOrder };
			// CreateBrowseRequest turns the definition into a request whose root element is that
			// of BrowseRequest.
			Assert.Equal(BrowseRequest.RootElementName, definition.CreateBrowseRequest().GetRootElementName());

			// A literal server answer with browse attributes, one column description, one column
			// style and a datastore whose second row has no Name attribute.
			string responseXml =
				"<BROWSERESULT STATE=\"SUCCESS\" START=\"2024-01-02 10:00:00\" STOP=\"2024-01-02 10:00:01\" DATABASENUMBER=\"1\">" +
				"<browse id=\"7\" name=\"Customers\" rowsType=\"master\" folderId=\"5\" totalRowCount=\"2\">" +
				"<columnsInfo><column name=\"Name\" dataFormat=\"\" visible=\"true\" headerText=\"Name\" italica=\"false\" bold=\"true\" underline=\"false\" align=\"1\" dataTypeRepo=\"string\" fullDbName=\"C.Name\" /></columnsInfo>" +
				"<columnStyles><column name=\"Name\"><headerStyle horizontalAlign=\"center\" verticalAlign=\"top\" width=\"120\" wrap=\"true\" /><bodyStyle horizontalAlign=\"right\" /></column></columnStyles>" +
				"<data><Datastore TableName=\"Customers\"><Definition><Columns><Column Name=\"Id\" DataType=\"int\" /><Column Name=\"Name\" DataType=\"string\" Caption=\"Customer\" /></Columns></Definition>" +
				"<DataRows><DataRow Id=\"1\" Name=\"Velmetia\" /><DataRow Id=\"2\" /></DataRows></Datastore></data></browse></BROWSERESULT>";
			var response = Assert.IsType<BrowseResponse>(ServiceGateMessage.GetFromXml(responseXml));
			// The answer has no class id attribute, so ClassId reads as -1.
			Assert.Equal((7, "Customers", 5, -1, 2), (response.BrowseId, response.BrowseName, response.FolderId, response.ClassId, response.TotalRowCount));
			// The key is lower case while the XML says Name, so this lookup succeeds only because
			// ColumnsInfo ignores case.
			Assert.True(response.ColumnsInfo["name"].Bold);
			var style = response.ColumnStyles["Name"];
			// Width is unsigned, hence 120u; the lower-case alignment words of the XML are read
			// into enum members.
			Assert.Equal((HorizontalAlign.Center, VerticalAlign.Top, 120u, true), (style.HeaderStyle.HorizontalAlign, style.HeaderStyle.VerticalAlign, style.HeaderStyle.Width, style.HeaderStyle.Wrap));
			Assert.Equal(HorizontalAlign.Right, style.BodyStyle.HorizontalAlign);
			DataTable table = response.Data.MainTable;
			// The Definition's Caption and DataType attributes become the DataColumn caption and
			// CLR type, so Id is an int column.
			Assert.Equal(("Customers", "Customer", typeof(int)), (table.TableName, table.Columns["Name"].Caption, table.Columns["Id"].DataType));
			// The Name attribute missing from the second row becomes DBNull, not an empty string.
			Assert.Equal((1, "Velmetia", DBNull.Value), (table.Rows[0]["Id"], table.Rows[0]["Name"], table.Rows[1]["Name"]));

			var readResponse = RoundTrip<BrowseResponse>(response);
			// After writing and reading again, the second row's Id is still the int 2, so the
			// column type survives the response's own output.
			Assert.Equal(2, readResponse.Data.MainTable.Rows[1]["Id"]);
		}

		[Theory]
		[InlineData(PrintingTarget.File)]
		[InlineData(PrintingTarget.Printer)]
		public void PrintRequestAndResponseRoundTrip(PrintingTarget target)
		{
			var request = new PrintRequest { ReportId = 44, CopiesNumber = 2, Target = target, FolderId = 8 };
			// Printer and file targets fill different fields; the checks after reading expect the
			// fields of the other target to stay null.
			if (target == PrintingTarget.Printer)
				request.PrinterName = "Office";
			else
			{
				request.FileFormat = PrintingFileFormat.Xlsx;
				request.FileName = "invoices.xlsx";
				request.ReturnFileContent = true;
			}
			request.ReportDefinition = new ReportDefinition(ReportType.Custom, "Invoices", "<report><band/></report>");
			// The second argument has a null value, which must read back as null rather than as an
			// empty string.
			request.Arguments = new ReportArgumentList { new Argument("from", "2024-01-01"), new Argument("empty", null) };
			request.Filter = new Filter(12);
			request.Filter.Definition.AddExpressionCondition("Total > 100");
			request.Records.Add(new DataRecord(12, 1001));

			var read = RoundTrip<PrintRequest>(request);
			Assert.Equal((44, 2, target, 8), (read.ReportId, read.CopiesNumber, read.Target, read.FolderId));
			if (target == PrintingTarget.Printer)
				Assert.Equal(("Office", null), (read.PrinterName, read.FileName));
			else
				Assert.Equal((null, PrintingFileFormat.Xlsx, "invoices.xlsx", true), (read.PrinterName, read.FileFormat, read.FileName, read.ReturnFileContent));
			Assert.Equal((ReportType.Custom, "Invoices", "<report><band/></report>"), (read.ReportDefinition.Type, read.ReportDefinition.Name, read.ReportDefinition.Content));
			Assert.Equal(new object[] { "2024-01-01", null }, read.Arguments.Select(a => a.Value));
			Assert.Equal("Total > 100", ((ExpressionCondition)Assert.Single(read.Filter.Definition.FilterItems).Condition).Expression);
			Assert.Equal((12, 1001), (Assert.Single(read.Records).ClassId, read.Records[0].RecordNumber));

			// A literal print answer whose output file carries a server file name and base64
			// content.
			var response = Assert.IsType<PrintResponse>(ServiceGateMessage.GetFromXml(
				"<PRINTRESULT STATE=\"SUCCESS\" DATABASENUMBER=\"1\"><outputFile serverFileName=\"out/invoices.xlsx\"><fileContent>AQID</fileContent></outputFile></PRINTRESULT>"));
			Assert.Equal("out/invoices.xlsx", response.OutputFile.ServerFileName);
			// The content reads as bytes and survives a further write and read unchanged.
			Assert.Equal(new byte[] { 1, 2, 3 }, RoundTrip<PrintResponse>(response).OutputFile.FileContent);
			// An empty array is written in a form that reads back as null, not as an empty array.
			response.OutputFile.FileContent = new byte[0];
			Assert.Null(Assert.IsType<PrintResponse>(ServiceGateMessage.GetFromXml(response.BuildOutput())).OutputFile.FileContent);
			Assert.IsType<PrintResponse>(request.CreateResponseInstance());
		}

		/// <summary>
		/// One case per member of each operator enum, plus a range with no lower bound and an
		/// expression per language. A new enum member therefore becomes a new case without editing
		/// this list.
		/// </summary>
		public static IEnumerable<object[]> Conditions()
		{
			foreach (CompareOperator op in Enum.GetValues(typeof(CompareOperator))) yield return new object[] { new CompareCondition(op, 42) };
			foreach (LikeOperator op in Enum.GetValues(typeof(LikeOperator))) yield return new object[] { new LikeCondition(op, "Ab%") };
			foreach (RangeOperator op in Enum.GetValues(typeof(RangeOperator))) yield return new object[] { new RangeCondition(op, 1.5m, 9) };
			yield return new object[] { new RangeCondition(null, 9) };
			foreach (RequiredFieldOperator op in Enum.GetValues(typeof(RequiredFieldOperator))) yield return new object[] { new RequiredFieldCondition(op) };
			foreach (ExpressionConditionLanguage l in Enum.GetValues(typeof(ExpressionConditionLanguage))) yield return new object[] { new ExpressionCondition("A = 1", l) };
		}

		// Every condition kind and operator survives the filters of Retrieve and Delete.
		[Theory]
		[MemberData(nameof(Conditions))]
		public void FilterConditionsRoundTripInRecordRequests(FilterCondition condition)
		{
			var filter = new Filter(12);
			if (condition is ExpressionCondition)
				filter.Definition.AddExpressionCondition(((ExpressionCondition)condition).Expression, ((ExpressionCondition)condition).Language);
			else
				filter.Definition.AddConditionOnAttribute("Total", RecordDataRowType.Slave, condition);
			var retrieve = new RetrieveRequest();
			retrieve.Filters.Add(filter);
			var delete = new DeleteRequest();
			delete.Filters.Add(filter);
			// Delete carries a second, empty filter, so the read count of 2 shows that an empty
			// filter is not dropped.
			delete.Filters.Add(new Filter(13));

			Assert.Equal(2, RoundTrip<DeleteRequest>(delete).Filters.Count);
			FilterItem item = Assert.Single(Assert.Single(RoundTrip<RetrieveRequest>(retrieve).Filters).Definition.FilterItems);
			Assert.Equal(condition.ConditionType, item.Condition.ConditionType);
			// Describe reduces a condition to its operator and values as text in the invariant
			// culture. Comparing texts holds whether a value reads back as its original type or as
			// a string, and 1.5m prints with a dot on every machine.
			string Describe(FilterCondition c) => c switch
			{
				CompareCondition x => $"{x.Operator} {XmlGateConvertString(x.ValueToCompare)}",
				LikeCondition x => $"{x.Operator} {x.Value}",
				RangeCondition x => $"{x.Operator} {XmlGateConvertString(x.MinValue)} {XmlGateConvertString(x.MaxValue)}",
				RequiredFieldCondition x => x.Operator.ToString(),
				ExpressionCondition x => $"{x.Language} {x.Expression}",
				_ => null
			};
			Assert.Equal(Describe(condition), Describe(item.Condition));
			if (condition is ExpressionCondition)
				Assert.Null(item.DataItem);
			else
			{
				var attribute = Assert.IsType<AttributeIdentification>(item.DataItem);
				// The attribute takes class 12 from the filter, with the name and slave row type
				// given when it was added.
				Assert.Equal((12, "Total", RecordDataRowType.Slave), (attribute.ClassId, attribute.Name, attribute.RowType));
			}
		}

		static string XmlGateConvertString(object value) => Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);

		[Fact]
		public void FilterEntitiesAndLogicalGroupingRoundTrip()
		{
			// A new definition on class 12 holds root entity 0 for that class; entities created
			// later get ids counting up from 1.
			var definition = new FilterDefinition(12);
			// An entity for class 20 under the root, reached through relation 300 on its right
			// side.
			int invoices = definition.CreateFilterEntity(20, 300, RelationItemSide.Right);
			// A child of the invoices entity: class 21 reached through the static relation Items
			// declared on class 20, with slave rows.
			int items = definition.CreateFilterEntity(invoices, 21, 20, "Items", RecordDataRowType.Slave);
			Assert.Equal((1, 2), (invoices, items));
			definition.AddConditionOnAttribute(items, "Amount", RecordDataRowType.Master, new RangeCondition(10, 20));
			definition.AddConditionOnRelation(invoices, 301, RelationItemSide.Left, new RequiredFieldCondition());
			// With no entity id the condition goes on root entity 0, and the relation named Owner
			// is taken as declared on the root class 12, as a later check shows.
			definition.AddConditionOnRelation("Owner", new RequiredFieldCondition(RequiredFieldOperator.IsNull));
			var request = new BrowseRequest(5, BrowseLookupType.NameDefined) { Filter = new Filter(definition), RowFilter = new RowFilter(12) };
			request.RowFilter.AddConditionOnAttribute("State", RecordDataRowType.Slave, new LikeCondition(LikeOperator.NotLike, "X"));

			var read = RoundTrip<BrowseRequest>(request);
			FilterDefinition readDefinition = read.Filter.Definition;
			// Entities read back in id order; the root's parent is -1.
			Assert.Equal(new[] { (0, -1, 12), (1, 0, 20), (2, 1, 21) },
				Enumerable.Range(0, readDefinition.FilterEntities.Count).Select(i => readDefinition.FilterEntities[i]).Select(e => (e.EntityId, e.ParentEntityId, e.ClassId)));
			Assert.Equal((300, RelationItemSide.Right), (readDefinition.FilterEntities[1].Relation.RelationId, readDefinition.FilterEntities[1].Relation.RelationSide));
			Assert.Equal((20, "Items"), (readDefinition.FilterEntities[2].Relation.StaticRelationClassId, readDefinition.FilterEntities[2].Relation.StaticRelationName));
			Assert.Equal(LogicalOperator.And, readDefinition.FilterItems.Operator);
			// Items keep the order they were added in, so the entity ids run 2, 1, 0.
			Assert.Equal(new[] { 2, 1, 0 }, readDefinition.FilterItems.Select(i => i.EntityId));
			Assert.Equal(21, ((AttributeIdentification)readDefinition.FilterItems[0].DataItem).ClassId);
			Assert.Equal((12, "Owner"), (((RelationIdentification)readDefinition.FilterItems[2].DataItem).StaticRelationClassId, ((RelationIdentification)readDefinition.FilterItems[2].DataItem).StaticRelationName));
			Assert.Equal(LogicalOperator.And, read.RowFilter.Operator);

			// A new definition id is the largest present plus one; conditions on unknown entities are refused.
			var fresh = new FilterDefinition(12);
			// A fresh definition holds only entity 0, so a condition on entity 3 throws
			// ArgumentException.
			Assert.Throws<ArgumentException>(() => fresh.AddConditionOnAttribute(3, "Name", RecordDataRowType.Master, new RequiredFieldCondition()));
			// The read definition holds entities 0 to 2, so the next id is 2 + 1 = 3.
			Assert.Equal(3, readDefinition.CreateFilterEntity(12, 302, RelationItemSide.Left));
		}

		[Fact]
		public void UnknownConditionIsRejectedAndOtherUnknownElementsAreSkipped()
		{
			// The template puts an unknown element named other before the items slot, so every
			// parse also checks that such elements are passed over.
			const string browse = "<BROWSE browseLookup=\"nameDefined\"><FILTER><definition classId=\"1\"><other />{0}</definition></FILTER></BROWSE>";
			var read = Assert.IsType<BrowseRequest>(ServiceGateMessage.GetFromXml(string.Format(browse,
				"<items operator=\"or\"><item entityId=\"0\"><likeCondition operator=\"contains\"><value>x</value></likeCondition></item></items>")));
			Assert.Equal(LogicalOperator.Or, read.Filter.Definition.FilterItems.Operator);
			Assert.Equal(LikeOperator.Contains, ((LikeCondition)Assert.Single(read.Filter.Definition.FilterItems).Condition).Operator);
			// The definition's classId attribute gives the class of root entity 0.
			Assert.Equal(1, read.Filter.Definition.FilterEntities[0].ClassId);

			// An unknown element in the condition position must stop the parse.
			Exception e = Record.Exception(() => ServiceGateMessage.GetFromXml(string.Format(browse, "<items><item><fooCondition /></item></items>")));
			// GetFromXml may wrap the error, so InvalidOperationException is accepted directly or
			// as the inner exception; the exception text is the failure message.
			Assert.True(e is InvalidOperationException || e?.InnerException is InvalidOperationException, e?.ToString());
		}

		/// <summary>
		/// The first row gives a value for every column type, including text with a '&lt;' that
		/// must be escaped. The second row is DBNull everywhere except an empty string and false,
		/// so null, empty text and false must stay distinct after reading.
		/// </summary>
		static DataTable SampleTable()
		{
			var table = new DataTable("Sample");
			table.Columns.Add("Int", typeof(int));
			table.Columns.Add("Text", typeof(string)).Caption = "Label";
			table.Columns.Add("When", typeof(DateTime));
			table.Columns.Add("Amount", typeof(decimal));
			table.Columns.Add("Flag", typeof(bool));
			table.Columns.Add("Id", typeof(Guid));
			table.Columns.Add("Bytes", typeof(byte[]));
			table.Columns.Add("Ratio", typeof(double));
			table.Columns.Add("Big", typeof(long));
			table.Columns.Add("Span", typeof(TimeSpan));
			table.Columns.Add("Link", typeof(Uri));
			table.Rows.Add(7, "a < b", new DateTime(2024, 2, 29, 13, 45, 10), 12.34m, true, new Guid("6f9619ff-8b86-d011-b42d-00c04fc964ff"), new byte[] { 0, 1, 254, 255 }, 0.25, 1L << 40, new TimeSpan(1, 2, 3, 4), new Uri("http://127.0.0.1/a?b=1"));
			table.Rows.Add(DBNull.Value, "", DBNull.Value, DBNull.Value, false, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value);
			return table;
		}

		[Theory]
		[InlineData(ColumnMappingType.Element)]
		[InlineData(ColumnMappingType.Attribute)]
		public void DatastoresKeepColumnTypesNullsAndBinary(ColumnMappingType mapping)
		{
			// The second table has no columns or rows and must still come back under its name.
			var list = new DatastoreList<DataTable> { SampleTable(), new DataTable("Empty") };
			var sw = new StringWriter();
			using (var writer = XmlWriter.Create(sw))
				new DatastoreWriter<DataTable>(new DatastoreWriterSettings(mapping, true)).WriteDatastores(writer, list);

			DatastoreList<DataTable> read = new DatastoreReader<DataTable>().ReadDatastores(ReaderOn(sw.ToString()));
			Assert.Equal(new[] { "Sample", "Empty" }, read.Select(t => t.TableName));
			// The table is named Sample but looked up as "sample", so this lookup on the list
			// ignores case.
			DataTable expected = SampleTable(), table = read["sample"];
			Assert.Equal(expected.Columns.Cast<DataColumn>().Select(c => (c.ColumnName, c.DataType, c.Caption)),
				table.Columns.Cast<DataColumn>().Select(c => (c.ColumnName, c.DataType, c.Caption)));
			// Exact values are compared, covering the Guid, byte array, TimeSpan and Uri columns.
			Assert.Equal(expected.Rows[0].ItemArray, table.Rows[0].ItemArray);
			Assert.Equal(new object[] { DBNull.Value, "", DBNull.Value, DBNull.Value, false, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value },
				table.Rows[1].ItemArray);

			// A character XML does not allow is dropped; one outside the basic plane is kept.
			var text = new DataTable("Text");
			text.Columns.Add("T", typeof(string));
			text.Rows.Add("a\u0001b\U0001F600");
			sw = new StringWriter();
			using (var writer = XmlWriter.Create(sw))
				new DatastoreWriter<DataTable>(new DatastoreWriterSettings(mapping, true)).WriteDatastore(writer, text);
			Assert.Equal("ab\U0001F600", new DatastoreReader<DataTable>().ReadDatastore(ReaderOn(sw.ToString())).Rows[0]["T"]);
		}

		[Fact]
		public void DatastoreWithoutDefinitionReadsStringColumns()
		{
			var sw = new StringWriter();
			using (var writer = XmlWriter.Create(sw))
				new DatastoreWriter<DataTable>(false).WriteDatastore(writer, SampleTable());
			Assert.DoesNotContain("<Definition>", sw.ToString());

			DataTable table = new DatastoreReader<DataTable>().ReadDatastore(ReaderOn(sw.ToString()));
			// Without a definition the reader has no types, so every column is a string column.
			Assert.All(table.Columns.Cast<DataColumn>(), c => Assert.Equal(typeof(string), c.DataType));
			// Values read as their written text: the integer as digits, the bool as "true" and the
			// byte array as base64.
			Assert.Equal(("7", "AAH+/w==", "true"), (table.Rows[0]["Int"], table.Rows[0]["Bytes"], table.Rows[0]["Flag"]));
			// A null value still reads as DBNull and not as empty text.
			Assert.Equal(DBNull.Value, table.Rows[1]["When"]);

			// A definition after data rows is refused.
			string late = "<Datastore><DataRows /><Definition><Columns /></Definition></Datastore>";
			// The reader refuses a Definition that follows DataRows with
			// InvalidOperationException.
			Assert.Throws<InvalidOperationException>(() => new DatastoreReader<DataTable>().ReadDatastore(ReaderOn(late)));
		}
	}
}
