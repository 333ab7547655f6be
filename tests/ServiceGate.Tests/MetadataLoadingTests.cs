/*
 * Tests for class-metadata messages, and for the paths that turn input into a message object:
 * string, file and XmlDocument loading, HTTP context capture, XSLT output transforms and the
 * input-transform event. A RepoClassInfo request and response carry nested attribute, relation,
 * folder and function metadata with localized texts. The response must re-serialize to identical
 * XML. Localized names are accepted as JSON, as Base64 from SerializationHelper, or else replaced
 * by a placeholder. The transform handler is called with a reason for each input kind and may
 * supply the message object or write replacement XML. Without a handler, non-XML input and unknown
 * roots throw.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Xsl;
using Microsoft.AspNetCore.Http;
using Velmetia.WS.ServiceGate;
using Xunit;

namespace ServiceGate.Tests
{
	public class MetadataLoadingTests
	{
		/// <summary>
		/// Builds a two-language text list, Czech then English, so tests can check both the Name
		/// property and lookup by language.
		/// </summary>
		static LocalizedTextInfoList Texts(string cs, string en)
		{
			return new LocalizedTextInfoList { new LocalizedTextItemInfo("cs", cs), new LocalizedTextItemInfo("en", en) };
		}

		[Fact]
		public void RepoClassInfoRequestAndResponseRoundTrip()
		{
			// Only IncludeFolderInfo is switched off; the read-back tuple shows the other include
			// flags default to true.
			var request = new RepoClassInfoRequest(12) { IncludeFolderInfo = false };
			request.ClassDefinitions.Add(new ClassDefinition("Velmetia", "Customers", false));
			var readRequest = Assert.IsType<RepoClassInfoRequest>(ServiceGateMessage.GetFromXml(request.BuildOutput()));
			Assert.Equal(new[] { 12 }, readRequest.ClassNumbers);
			var definition = Assert.Single(readRequest.ClassDefinitions);
			Assert.Equal(("Velmetia", "Customers", false), (definition.AuthorNamespace, definition.ClassSymbolicName, definition.Plural));
			Assert.Equal((true, true, false, true, true), (readRequest.IncludeAttributeInfo, readRequest.IncludeRelationInfo,
				readRequest.IncludeFolderInfo, readRequest.IncludeFunctionInfo, readRequest.IncludeBrowseTemplateInfo));

			// The class info is filled down to an enumeration entry inside the edit style, so the
			// deepest nested text list is also round-tripped.
			var classInfo = new ClassInfo(12) { ConfigClassNumber = 13, SymbolicName = "Customers", LocalizedNames = Texts("Zákazníci", "Customers") };
			var attribute = new AttributeInfo { AttributeNumber = 5, ClassNumber = 12, DBName = "State", OrderNumber = 2, IsRequired = true,
				LocalizedNames = Texts("Stav", "State"), LocalizedShortNames = Texts("St", "St") };
			attribute.EditStyleInfo.Name = "States";
			attribute.EditStyleInfo.EditMaskInfo.Value = "!A";
			attribute.EditStyleInfo.EnumerationInfo.DefaultViewMode = EditStyleViewMode.TextAndImage;
			attribute.EditStyleInfo.EnumerationInfo.EnumerationEntryList.Add(
				new EnumerationEntryInfo { DataValue = "A", IsValid = true, LocalizedDisplayValues = Texts("Aktivní", "Active") });
			classInfo.AttributeInfoList.Add(attribute);
			// Relation number lists include an empty array to check that an empty list does not
			// break reading.
			classInfo.RelationLeftInfoList.Add(new RelationInfo { RelationNumber = 100, RelFolderNumbers = new[] { 3, 7 }, RelClassNumbers = new int[0],
				LocalizedLeftNames = Texts("Faktury", "Invoices"), LocalizedRightNames = Texts("Zákazník", "Customer") });
			classInfo.RelationRightInfoList.Add(new RelationInfo { RelationNumber = 101, RelClassNumbers = new[] { 14 },
				LocalizedLeftNames = Texts("a", "a"), LocalizedRightNames = Texts("b", "b") });
			classInfo.FolderInfoList.Add(new FolderInfo { FolderNumber = 40, ClassNumber = 12, Mask = "ZK-###", LocalizedNames = Texts("Hlavní", "Main") });
			classInfo.FunctionInfoList.Add(new FunctionInfo { FunctionNumber = 9, ClassNumber = 12, SymbolicName = "Approve", LocalizedNames = Texts("Schválit", "Approve") });
			var response = (RepoClassInfoResponse)request.CreateResponseInstance();
			response.ClassInfoList.Add(classInfo);

			string xml = response.BuildOutput();
			var readResponse = Assert.IsType<RepoClassInfoResponse>(ServiceGateMessage.GetFromXml(xml));
			// Rebuilding the parsed response must give the same XML text, so no field is lost or
			// reordered on the way through.
			Assert.Equal(xml, readResponse.BuildOutput());
			var readClass = Assert.Single(readResponse.ClassInfoList);
			// Name yields the Czech text here, while GetName("en") picks the English entry.
			Assert.Equal(("Zákazníci", "Customers", 13), (readClass.Name, readClass.GetName("en"), readClass.ConfigClassNumber));
			var readAttribute = Assert.Single(readClass.AttributeInfoList);
			Assert.Equal((2, "!A"), (readAttribute.OrderNumber, readAttribute.EditStyleInfo.EditMaskInfo.Value));
			Assert.Equal(EditStyleViewMode.TextAndImage, readAttribute.EditStyleInfo.EnumerationInfo.DefaultViewMode);
			Assert.Equal("Active", Assert.Single(readAttribute.EditStyleInfo.EnumerationInfo.EnumerationEntryList).GetDisplayValue("en"));
			Assert.Equal(new[] { 3, 7 }, Assert.Single(readClass.RelationLeftInfoList).RelFolderNumbers);
			Assert.Equal(new[] { 14 }, Assert.Single(readClass.RelationRightInfoList).RelClassNumbers);
			Assert.Equal("Main", Assert.Single(readClass.FolderInfoList).GetName("en"));
			Assert.Equal("Approve", Assert.Single(readClass.FunctionInfoList).SymbolicName);
			// GetText skips the item built with the parameterless constructor and finds the
			// English entry.
			Assert.Equal("Orders", new LocalizedTextInfoList { new LocalizedTextItemInfo(), new LocalizedTextItemInfo("en", "Orders") }.GetText("en"));
		}

		// Localized texts come as the JSON that XmlGateConvert writes, or as the older BinaryFormatter
		// Base64 form (null here: built by SerializationHelper); anything else reads as a placeholder.
		[Theory]
		[InlineData("[{\"LangId\":\"cs\",\"Text\":\"Objednávky\"},{\"LangId\":\"en\",\"Text\":\"Orders\"}]", "Objednávky", "Orders")]
		[InlineData(null, "Objednávky", "Orders")]
		[InlineData("not a list", "No localized value found", "")]
		public void RepoClassInfoResponseReadsLocalizedNames(string names, string cs, string en)
		{
			// The null case builds the names with SerializationHelper so that the Base64 form is
			// also tested.
			names ??= SerializationHelper.BinarySerializeToBase64(Texts("Objednávky", "Orders"));
			var written = (RepoClassInfoResponse)new RepoClassInfoRequest(7).CreateResponseInstance();
			written.DatabaseId = 3;
			written.ClassInfoList.Add(new ClassInfo(7));
			var xml = XDocument.Parse(written.BuildOutput());
			// The Name attribute is overwritten in the written XML, so only the format of the
			// localized names differs between cases.
			xml.Root.Element("CLASSINFO").SetAttributeValue("Name", names);

			var response = Assert.IsType<RepoClassInfoResponse>(ServiceGateMessage.GetFromXml(xml.ToString()));
			var classInfo = Assert.Single(response.ClassInfoList);
			Assert.Equal((ResponseState.Success, 3, 7), (response.State, response.DatabaseId, classInfo.ClassNumber));
			// Unreadable names give a placeholder Name and an empty English text instead of an
			// exception.
			Assert.Equal((cs, en), (classInfo.Name, classInfo.GetName("en")));
		}

		[Fact]
		public void RequestWithHttpContextLoadsFromFileAndDocumentAndResponseTransforms()
		{
			var http = new DefaultHttpContext { TraceIdentifier = "trace-1" };
			// The version header is what marks the caller as the Web API platform with version 2.1
			// in HttpContextInfo.
			http.Request.Headers["ALTEVO-WebAPI-Version"] = "2.1";
			http.Request.Headers["CorrelationId"] = "corr-1";
			http.Request.Scheme = "https";
			http.Request.Host = new HostString("api.local:8443");
			http.Request.Method = "POST";
			http.Request.Path = "/classes";
			http.Request.QueryString = new QueryString("?id=12");
			var request = new RepoClassInfoRequest(12);
			request.SetHttpContext(http);

			// A unique temporary path avoids clashes between test runs; the finally block removes
			// it even when an assertion fails.
			string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
			try
			{
				request.SaveAs(file);
				var doc = new XmlDocument();
				doc.Load(file);
				// File loading and document loading must give the same message with the same HTTP
				// context details.
				foreach (var message in new[] { ServiceGateMessage.GetFromFile(file), ServiceGateMessage.GetFromDocument(doc) })
				{
					var read = Assert.IsType<RepoClassInfoRequest>(message);
					Assert.Equal(new[] { 12 }, read.ClassNumbers);
					var info = read.HttpContextInfo;
					Assert.Equal(("trace-1", "corr-1", HttpContextInfo.CallerPlatformKind.WebApi, "2.1"),
						(info.TraceIdentifier, info.CorrelationId, info.ClientPlatformKind, info.ClientPlatformVersion));
					var r = info.HttpRequestInfo;
					Assert.Equal(("https", "api.local:8443", "POST", "/classes", "?id=12"), (r.Scheme, r.Host, r.Method, r.Path, r.QueryString));
				}

				var response = (RepoClassInfoResponse)request.CreateResponseInstance();
				response.ClassInfoList.Add(new ClassInfo(12));
				response.ClassInfoList.Add(new ClassInfo(14));
				var xslt = new XslCompiledTransform();
				xslt.Load(XmlReader.Create(new StringReader(
					"<xsl:stylesheet version='1.0' xmlns:xsl='http://www.w3.org/1999/XSL/Transform'><xsl:output method='text'/>" +
					"<xsl:template match='/'>classes<xsl:for-each select='//CLASSINFO'>#<xsl:value-of select='@ClassNumber'/></xsl:for-each></xsl:template>" +
					"</xsl:stylesheet>")));
				// After Transform the response writes the XSLT's text result, both from
				// BuildOutput and from SaveAs, instead of its own XML.
				response.Transform(xslt, null, false);
				Assert.Equal(TransformResultType.Text, response.TransformResult.ResultType);
				Assert.Equal("classes#12#14", response.BuildOutput());
				response.SaveAs(file);
				Assert.Equal("classes#12#14", File.ReadAllText(file));
			}
			finally
			{
				File.Delete(file);
			}
		}

		// The handler is asked for non-XML input (string or file), for a message root, and for a foreign root.
		[Theory]
		[InlineData("class 12", InputTransformEventReason.NonXmlInput, false)]
		[InlineData("class 12", InputTransformEventReason.NonXmlInput, true)]
		[InlineData("<REPOCLASSINFO><CLASSINFO ClassNumber=\"12\"/></REPOCLASSINFO>", InputTransformEventReason.SystemMessage, false)]
		[InlineData("<ORDER n=\"12\"/>", InputTransformEventReason.NonSystemRootElement, false)]
		public void TransformHandlerTurnsInputIntoMessage(string input, InputTransformEventReason reason, bool fromFile)
		{
			// Records which reason the handler was called with, so the test can check that input
			// kinds are routed to the right reason.
			InputTransformEventReason? seen = null;
			EventHandler<MessageTransformEventArgs> handler = (sender, e) =>
			{
				seen = e.Reason;
				if (e.Reason == InputTransformEventReason.NonXmlInput)
				{
					// the handler makes the message itself
					string text = e.InputString ?? new StreamReader(e.InputFileStream).ReadToEnd();
					// "class 12" splits into two words; the second parses as the class number 12.
					e.Message = new RepoClassInfoRequest(int.Parse(text.Split(' ')[1]));
				}
				else if (e.Reason == InputTransformEventReason.NonSystemRootElement)
				{
					// the handler writes a message to be read instead
					e.OutputWriter.WriteStartElement(RepoClassInfoRequest.RootElementName);
					e.OutputWriter.WriteStartElement("CLASSINFO");
					e.OutputWriter.WriteAttributeString("ClassNumber", e.InputReader.GetAttribute("n"));
					e.OutputWriter.WriteEndElement();
					e.OutputWriter.WriteEndElement();
					// Marks the output as written so that the reader parses the replacement XML
					// instead of the original input.
					e.WrittenToOutput = true;
				}
				// a system message left alone is read as it is
			};

			ServiceGateMessage message;
			if (fromFile)
			{
				string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
				File.WriteAllText(file, input);
				try { message = ServiceGateMessage.GetFromFile(file, handler); }
				finally { File.Delete(file); }
			}
			else
				message = ServiceGateMessage.GetFromXml(input, handler);

			Assert.Equal(reason, seen);
			// Every input kind must end as a request for class 12, whichever way the handler
			// produced it.
			Assert.Equal(new[] { 12 }, Assert.IsType<RepoClassInfoRequest>(message).ClassNumbers);
		}

		[Theory]
		[InlineData("class 12", typeof(NonXmlInputException), "class 12")]
		[InlineData("<ORDER n=\"12\"/>", typeof(ServiceGateException), "ORDER")]
		public void WithoutHandlerNonXmlAndForeignRootFail(string input, Type exceptionType, string inMessage)
		{
			// Without a handler, non-XML input throws NonXmlInputException whose text includes the
			// input; a foreign root throws ServiceGateException naming the root element.
			var ex = Assert.Throws(exceptionType, () => ServiceGateMessage.GetFromXml(input));
			Assert.Contains(inMessage, ex.Message);
		}
	}
}
