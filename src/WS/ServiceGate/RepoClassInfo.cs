using System;
using System.Collections.Generic;
using System.Xml;
namespace Velmetia.WS.ServiceGate {
    /// <summary>
    /// Request data for get ClassInfo information about repository.
    /// Use <see cref="ClassNumbers"/> or <see cref="ClassDefinitions"/> as input,
    /// set Include... properties and add info properties output.
    /// </summary>
    public sealed class RepoClassInfoRequest : ServiceGateRequest<RepoClassInfoResponse> {
        /// <summary>
        /// Request root element name
        /// </summary>
        public const string RootElementName = "REPOCLASSINFO";

        /// <summary>
        /// Request root element name
        /// </summary>
        /// <returns></returns>
        public override string GetRootElementName() => RootElementName;

        /// <summary>
        /// Class numbers
        /// </summary>
        public List<int> ClassNumbers { get => _ClassNumbers; set => _ClassNumbers = value; }
        /// <summary>
        /// Class definitions specified with namespace and symbolic names of the Author and Class
        /// </summary>
        public ClassDefinitionList ClassDefinitions { get => _ClassDefinitions; set => _ClassDefinitions = value; }
        /// <summary>
        /// Include attributes infos
        /// </summary>
        public bool IncludeAttributeInfo { get => _IncludeAttributeInfo; set => _IncludeAttributeInfo = value; }
        /// <summary>
        /// Include Relation infos
        /// </summary>
        public bool IncludeRelationInfo { get => _IncludeRelationInfo; set => _IncludeRelationInfo = value; }
        /// <summary>
        /// Include folders
        /// </summary>
        public bool IncludeFolderInfo { get => _IncludeFolderInfo; set => _IncludeFolderInfo = value; }
        /// <summary>
        /// Include class functions
        /// </summary>
        public bool IncludeFunctionInfo { get => _IncludeFunctionInfo; set => _IncludeFunctionInfo = value; }
        /// <summary>
        /// Include class BrowseTemplates 
        /// </summary>
        public bool IncludeBrowseTemplateInfo { get => _IncludeBrowseTemplateInfo; set => _IncludeBrowseTemplateInfo = value; }
        /// <summary>
        /// Both input lists start empty rather than null, so the writer can count and enumerate
        /// them without a null check.
        /// </summary>
        private List<int> _ClassNumbers = new List<int>();
        private ClassDefinitionList _ClassDefinitions = new ClassDefinitionList();

        /// <summary>
        /// All Include flags default to true, matching the default ReadMessageContent uses when an
        /// attribute is absent, so a fresh request and a parsed one without flags behave the same.
        /// </summary>
        private bool _IncludeAttributeInfo = true;
        private bool _IncludeRelationInfo = true;
        private bool _IncludeFolderInfo = true;
        private bool _IncludeFunctionInfo = true;
        private bool _IncludeBrowseTemplateInfo = true;

        /// <summary>
        /// RepoClassInfo This request allow to fetch ClassInfo data for one class.
        /// </summary>
        /// <param name="classNumber">Class number</param>
		public RepoClassInfoRequest(int classNumber) {
            // The number is appended to the list created by the field initializer. More numbers
            // can still be added to ClassNumbers afterwards.
            this.ClassNumbers.Add(classNumber);
        }
        /// <summary>
        /// RepoClassInfo This request allow to fetch ClassInfo data for one class.
        /// </summary>
        /// <param name="authorNamespace">Class namespace</param>
        /// <param name="classSymbolicName">Class symbolic name</param>
        /// <param name="plural">IS plural, defaul = true</param>
        public RepoClassInfoRequest(string authorNamespace, string classSymbolicName, bool plural = true) {
            // This builds the same definition as the public ClassDefinition constructor with three
            // arguments. Plural keeps its default of true unless the caller passes false.
            var cd = new ClassDefinition();
            cd.AuthorNamespace = authorNamespace;
            cd.ClassSymbolicName = classSymbolicName;
            cd.Plural = plural;
            this.ClassDefinitions.Add(cd);
        }
        /// <summary>
        /// RepoClassInfo This request allow to fetch ClassInfo data for one class.
        /// </summary>
        public RepoClassInfoRequest() { }
        /// <summary>
        /// Attributes are written first because XmlWriter only accepts attributes before any child
        /// element. The flags always go out, so the reader never has to fall back to its defaults
        /// for a request written here.
        /// </summary>
        internal override void WriteMessageContent(XmlWriter writer) {
            writer.WriteAttributeString("includeAttributeInfo", XmlGateConvert.ToString(IncludeAttributeInfo));
            writer.WriteAttributeString("includeRelationInfo", XmlGateConvert.ToString(IncludeRelationInfo));
            writer.WriteAttributeString("includeFolderInfo", XmlGateConvert.ToString(IncludeFolderInfo));
            writer.WriteAttributeString("includeFunctionInfo", XmlGateConvert.ToString(IncludeFunctionInfo));
            writer.WriteAttributeString("includeBrowseTemplateInfo", XmlGateConvert.ToString(IncludeBrowseTemplateInfo));

            // Each class number is sent as a full CLASSINFO element carrying every ClassInfo
            // attribute with default values. The request reader takes only ClassNumber back from
            // that element and skips the rest.
            if (ClassNumbers.Count > 0) {
                foreach (int classNumber in ClassNumbers) {
                    ClassInfo classInfo = new ClassInfo(classNumber);
                    classInfo.Write(writer);
                }
            }
            // Numbers and definitions can be mixed in one request. Numbers are written before
            // definitions, but the reader accepts the two in any order.
            if (ClassDefinitions.Count > 0) {
                foreach (ClassDefinition classDefinition in ClassDefinitions) {
                    classDefinition.Write(writer);
                }
            }
            // HTTPCONTEXTINFO is written last and only when context info was set. A request
            // without it still reads back correctly.
            if (HttpContextInfo != null) HttpContextInfo.Write(writer);
        }
        /// <summary>
        /// Only the ClassNumber attribute is used. Others on the element, such as the full set
        /// written by ClassInfo.Write, are passed over.
        /// </summary>
        private void _ReadClassNumber(XmlReader reader) {
            // An element with no attributes adds nothing and raises no error.
            if (!reader.HasAttributes) return; // no class number => no error
            while (reader.MoveToNextAttribute()) {
                string value = reader.Value;
                switch (reader.Name) {
                    case "ClassNumber":
                        // An empty value is ignored, but a non-numeric or out-of-range value makes
                        // int.Parse throw. That aborts reading the whole request.
                        if (!string.IsNullOrEmpty(value)) ClassNumbers.Add(int.Parse(value, InternalCultureInfo.Current));
                        break;
                }
            }
            // The reader is returned from the attribute to the element node so that
            // SkipCurrentElement, called next, skips the right element.
            reader.MoveToElement();
        }
        internal override void ReadMessageContent(XmlReader reader) {
            // A missing attribute reads as true, the same as the field defaults.
            this.IncludeAttributeInfo = XmlGateConvert.ToBoolean(reader.GetAttribute("includeAttributeInfo"), true);
            this.IncludeRelationInfo = XmlGateConvert.ToBoolean(reader.GetAttribute("includeRelationInfo"), true);
            this.IncludeFolderInfo = XmlGateConvert.ToBoolean(reader.GetAttribute("includeFolderInfo"), true);
            this.IncludeFunctionInfo = XmlGateConvert.ToBoolean(reader.GetAttribute("includeFunctionInfo"), true);
            this.IncludeBrowseTemplateInfo = XmlGateConvert.ToBoolean(reader.GetAttribute("includeBrowseTemplateInfo"), true);

            // The loop continues while the reader stays at the depth of the first child. Every
            // case must move past its element, or the loop never ends. Reaching the parent's end
            // tag changes the depth and stops it.
            if (XmlReadingSupport.MoveToFirstChildElement(reader)) {
                int depth = reader.Depth;

                while (reader.Depth == depth) {
                    switch (reader.Name) {
                        case "CLASSINFO":
                            _ReadClassNumber(reader);
                            // NO data in element:
                            XmlReadingSupport.SkipCurrentElement(reader);
                            break;
                        case "CLASSDEFINITION":
                            var cd = new ClassDefinition(reader);
                            // A definition missing either the namespace or the symbolic name is
                            // dropped without an error. The element is then skipped, because the
                            // ClassDefinition constructor reads only attributes.
                            if (!string.IsNullOrEmpty(cd.ClassSymbolicName) && !string.IsNullOrEmpty(cd.AuthorNamespace)) _ClassDefinitions.Add(cd);
                            XmlReadingSupport.SkipCurrentElement(reader);
                            break;
                        case "HTTPCONTEXTINFO":
                            // No skip follows here, so the HttpContextInfo constructor is relied
                            // on to consume its own element.
                            this.HttpContextInfo = new HttpContextInfo(reader);
                            break;
                        default:
                            XmlReadingSupport.SkipCurrentElement(reader);
                            break;
                    }
                }

                // This consumes the root end tag, and only runs when the root had child elements.
                reader.ReadEndElement();
            }
        }
    }
    /// <summary>
    /// Result data terminally-metadata repository
    /// </summary>
    public sealed class RepoClassInfoResponse : ServiceGateResponse {
        /// <summary>
        /// Response root element name
        /// </summary>
        public const string RootElementName = "REPOCLASSINFORESULT";
        /// <summary>
        /// Response root element name
        /// </summary>
        /// <returns></returns>
        public override string GetRootElementName() => RootElementName;
        /// <summary>
        /// List of <see cref="ClassInfo"/>
        /// </summary>
        public ClassInfoList ClassInfoList { get => _ClassInfoList; set => _ClassInfoList = value; }
        /// <summary>
        /// The list starts empty, so a response with no CLASSINFO children still has a usable,
        /// empty ClassInfoList.
        /// </summary>
        private ClassInfoList _ClassInfoList = new ClassInfoList();

        /// <summary>
        /// Result data for get ClassInfo information about repository.
        /// </summary>
        public RepoClassInfoResponse() { }

        internal override void WriteMessageContent(XmlWriter writer) {
            foreach (ClassInfo classInfo in this.ClassInfoList) {
                classInfo.Write(writer);
            }
            // The error part is written after all class infos, after the class data.
            WriteError(writer);
        }
        internal override void ReadMessageContent(XmlReader reader) {
            if (XmlReadingSupport.MoveToFirstChildElement(reader)) {
                int depth = reader.Depth;
                while (reader.Depth == depth) {
                    switch (reader.Name) {
                        case "CLASSINFO":
                            // The ClassInfo constructor reads its own element through to the end
                            // tag, which moves the loop forward.
                            this.ClassInfoList.Add(new ClassInfo(reader));
                            break;
                        case "DETAIL":
                            ReadDetailElement(reader, _IgnoreNonTextElement);
                            break;
                    }
                }
                // This consumes the response root end tag, only when the root had children.
                reader.ReadEndElement();
            }
        }

        private void _IgnoreNonTextElement(object sender, NonTextElementReadEventArgs e) {

        }
    }
    /// <summary>
    /// Repozitory solved data of class
    /// </summary>
    public sealed class ClassInfo {
        internal const string ClassElementName = "CLASSINFO";
		/// <summary>
		/// Every child list starts empty. Reading replaces a list only when its element is present,
		/// so a class sent without, for example, folders still has an empty FolderInfoList, never
		/// null.
		/// </summary>
		public AttributeInfoList AttributeInfoList = new AttributeInfoList();
        public RelationLeftInfoList RelationLeftInfoList = new RelationLeftInfoList();
        public RelationRightInfoList RelationRightInfoList = new RelationRightInfoList();
        public FolderInfoList FolderInfoList = new FolderInfoList();
        public FunctionInfoList FunctionInfoList = new FunctionInfoList();
        public BrowseTemplateInfoList BrowseTemplateInfoList = new BrowseTemplateInfoList();
        /// <summary>
        /// Repozitory solved data of class
        /// </summary>
        /// <param name="classNumber">Class number</param>
        public ClassInfo(int classNumber) {
            ClassNumber = classNumber;
        }
        /// <summary>
        /// Repozitory solved data of class
        /// </summary>
        public ClassInfo() {}

        /// <summary>
        /// Each attribute is read by the same name WriteClassInfoAttributes writes. Renaming one on
        /// either side alone breaks round-tripping. ConfigClassNumber and MultiDbBaseClass are
        /// nullable, so their absence can be told apart from a value.
        /// </summary>
        internal ClassInfo(XmlReader reader) {
            ClassNumber = XmlGateConvert.ToInt32(reader.GetAttribute("ClassNumber"));
            ConfigClassNumber = XmlGateConvert.ToNullableInt32(reader.GetAttribute("ConfigClassNumber"));
            HasConfig = XmlGateConvert.ToBoolean(reader.GetAttribute("HasConfig"));
            AuthorNumber = XmlGateConvert.ToInt32(reader.GetAttribute("AuthorNumber"));
            // The "Name" attribute carries the whole localized text list. Name and GetName read
            // from it, and GetName returns an empty string when LocalizedNames is null.
            LocalizedNames = XmlGateConvert.ToLocalizedTexts(reader.GetAttribute("Name"));
            IconName = XmlGateConvert.ToString(reader.GetAttribute("IconName"));
            IsConfig = XmlGateConvert.ToBoolean(reader.GetAttribute("IsConfig"));
            BaseTable = XmlGateConvert.ToString(reader.GetAttribute("BaseTable"));
            MasterTableHasMoreClasses = XmlGateConvert.ToBoolean(reader.GetAttribute("MasterTableHasMoreClasses"));
            EntriesTableHasMoreClasses = XmlGateConvert.ToBoolean(reader.GetAttribute("EntriesTableHasMoreClasses"));
            MasterTable = XmlGateConvert.ToString(reader.GetAttribute("MasterTable"));
            EntriesTable = XmlGateConvert.ToString(reader.GetAttribute("EntriesTable"));
            MasterTableUDA = XmlGateConvert.ToString(reader.GetAttribute("MasterTableUDA"));
            EntriesTableUDA = XmlGateConvert.ToString(reader.GetAttribute("EntriesTableUDA"));
            EnabledUDA = XmlGateConvert.ToBoolean(reader.GetAttribute("EnabledUDA"));
            EnabledEntriesUDA = XmlGateConvert.ToBoolean(reader.GetAttribute("EnabledEntriesUDA"));
            Instance = XmlGateConvert.ToString(reader.GetAttribute("Instance"));
            Namespace = XmlGateConvert.ToString(reader.GetAttribute("Namespace"));
            OwnerNamespace = XmlGateConvert.ToString(reader.GetAttribute("OwnerNamespace"));
            MasterForm = XmlGateConvert.ToString(reader.GetAttribute("MasterForm"));
            EntriesForm = XmlGateConvert.ToString(reader.GetAttribute("EntriesForm"));
            IsSubject = XmlGateConvert.ToBoolean(reader.GetAttribute("IsSubject"));
            IsNonSubject = XmlGateConvert.ToBoolean(reader.GetAttribute("IsNonSubject"));
            HasEntries = XmlGateConvert.ToBoolean(reader.GetAttribute("HasEntries"));
            WorkflowEvents = XmlGateConvert.ToBoolean(reader.GetAttribute("WorkflowEvents"));
            CopySystemAttr = XmlGateConvert.ToBoolean(reader.GetAttribute("CopySystemAttr"));
            UsesPeriods = XmlGateConvert.ToBoolean(reader.GetAttribute("UsesPeriods"));
            RecordPeriodValidity = XmlGateConvert.ToInt32(reader.GetAttribute("RecordPeriodValidity"));
            PeriodKindNumber = XmlGateConvert.ToInt32(reader.GetAttribute("PeriodKindNumber"));
            ColumnRefer = XmlGateConvert.ToString(reader.GetAttribute("ColumnRefer"));
            ColumnName = XmlGateConvert.ToString(reader.GetAttribute("ColumnName"));
            SingleFolderOnly = XmlGateConvert.ToBoolean(reader.GetAttribute("SingleFolderOnly"));
            UseDefaultTemplateForBrowse = XmlGateConvert.ToBoolean(reader.GetAttribute("UseDefaultTemplateForBrowse"));
            UseDefaultTemplateForForm = XmlGateConvert.ToBoolean(reader.GetAttribute("UseDefaultTemplateForForm"));
            PrimaryKeyName = XmlGateConvert.ToString(reader.GetAttribute("PrimaryKeyName"));
            NetConflictWinner = XmlGateConvert.ToString(reader.GetAttribute("NetConflictWinner"));
            IomDateColumn = XmlGateConvert.ToString(reader.GetAttribute("IomDateColumn"));
            MultiDbBaseClass = XmlGateConvert.ToNullableInt32(reader.GetAttribute("MultiDbBaseClass"));
            MultiDbSet = XmlGateConvert.ToBoolean(reader.GetAttribute("MultiDbSet"));
            IsLicensed = XmlGateConvert.ToBoolean(reader.GetAttribute("IsLicensed"));
            SymbolicName = XmlGateConvert.ToString(reader.GetAttribute("SymbolicName"));

            // Child lists are matched by element name, so their order in the XML does not matter.
            if (XmlReadingSupport.MoveToFirstChildElement(reader)) {
                int depth = reader.Depth;

                while (reader.Depth == depth) {
                    switch (reader.Name) {
                        case "ATTRIBUTESINFOS":
                            AttributeInfoList = new AttributeInfoList(reader);
                            break;
                        case "FOLDERSINFOS":
                            FolderInfoList = new FolderInfoList(reader);
                            break;
                        case "BROWSETEMPLATEINFOS":
                            BrowseTemplateInfoList = new BrowseTemplateInfoList(reader);
                            break;
                        case "FUNCTIONSINFOS":
                            FunctionInfoList = new FunctionInfoList(reader);
                            break;
                        case "RELATIONSLEFTINFOS":
                            RelationLeftInfoList = new RelationLeftInfoList(reader);
                            break;
                        case "RELATIONSRIGHTINFOS":
                            RelationRightInfoList = new RelationRightInfoList(reader);
                            break;
                        default:
                            // Any element other than the six list names is handed to
                            // ThrowHelper.UnexpectedElement, so a new list type must be added here
                            // before a server may send it.
                            ThrowHelper.UnexpectedElement(reader, "headerStyle", "bodyStyle");
                            break;
                    }
                }

                // This consumes the CLASSINFO end tag, only when it had child elements.
                reader.ReadEndElement();
            }
        }
        /// <summary>
        /// Write to <paramref name="writer"/>
        /// </summary>
        /// <param name="writer"></param>
        public void Write(XmlWriter writer) {
            // Lists are written in a fixed order: attributes, left relations, right relations,
            // folders, functions, browse templates. The reader accepts any order.
            writer.WriteStartElement(ClassElementName);
            WriteClassInfoAttributes(writer);
            AttributeInfoList.Write(writer);
            RelationLeftInfoList.Write(writer);
            RelationRightInfoList.Write(writer);
            FolderInfoList.Write(writer);
            FunctionInfoList.Write(writer);
            BrowseTemplateInfoList.Write(writer);
            writer.WriteEndElement();
        }
        /// <summary>
        /// Every attribute is always written, even when empty, so the element carries the complete
        /// set. A request built from a bare class number therefore also sends defaults for
        /// everything else.
        /// </summary>
        internal void WriteClassInfoAttributes(XmlWriter writer) {
            writer.WriteAttributeString("ClassNumber", XmlGateConvert.ToString(ClassNumber));
            writer.WriteAttributeString("ConfigClassNumber", XmlGateConvert.ToString(ConfigClassNumber));
            writer.WriteAttributeString("HasConfig", XmlGateConvert.ToString(HasConfig));
            writer.WriteAttributeString("AuthorNumber", XmlGateConvert.ToString(AuthorNumber));
            // LocalizedNames is serialized into one attribute. The reader parses it back with
            // ToLocalizedTexts.
            writer.WriteAttributeString("Name", XmlGateConvert.ToString(LocalizedNames));
            writer.WriteAttributeString("IconName", XmlGateConvert.ToString(IconName));
            writer.WriteAttributeString("IsConfig", XmlGateConvert.ToString(IsConfig));
            writer.WriteAttributeString("BaseTable", XmlGateConvert.ToString(BaseTable));
            writer.WriteAttributeString("MasterTableHasMoreClasses", XmlGateConvert.ToString(MasterTableHasMoreClasses));
            writer.WriteAttributeString("EntriesTableHasMoreClasses", XmlGateConvert.ToString(EntriesTableHasMoreClasses));
            writer.WriteAttributeString("MasterTable", XmlGateConvert.ToString(MasterTable));
            writer.WriteAttributeString("EntriesTable", XmlGateConvert.ToString(EntriesTable));
            writer.WriteAttributeString("MasterTableUDA", XmlGateConvert.ToString(MasterTableUDA));
            writer.WriteAttributeString("EntriesTableUDA", XmlGateConvert.ToString(EntriesTableUDA));
            writer.WriteAttributeString("EnabledUDA", XmlGateConvert.ToString(EnabledUDA));
            writer.WriteAttributeString("EnabledEntriesUDA", XmlGateConvert.ToString(EnabledEntriesUDA));
            writer.WriteAttributeString("Instance", XmlGateConvert.ToString(Instance));
            writer.WriteAttributeString("Namespace", XmlGateConvert.ToString(Namespace));
            writer.WriteAttributeString("OwnerNamespace", XmlGateConvert.ToString(OwnerNamespace));
            writer.WriteAttributeString("MasterForm", XmlGateConvert.ToString(MasterForm));
            writer.WriteAttributeString("EntriesForm", XmlGateConvert.ToString(EntriesForm));
            writer.WriteAttributeString("IsSubject", XmlGateConvert.ToString(IsSubject));
            writer.WriteAttributeString("IsNonSubject", XmlGateConvert.ToString(IsNonSubject));
            writer.WriteAttributeString("HasEntries", XmlGateConvert.ToString(HasEntries));
            writer.WriteAttributeString("WorkflowEvents", XmlGateConvert.ToString(WorkflowEvents));
            writer.WriteAttributeString("CopySystemAttr", XmlGateConvert.ToString(CopySystemAttr));
            writer.WriteAttributeString("UsesPeriods", XmlGateConvert.ToString(UsesPeriods));
            writer.WriteAttributeString("RecordPeriodValidity", XmlGateConvert.ToString(RecordPeriodValidity));
            writer.WriteAttributeString("PeriodKindNumber", XmlGateConvert.ToString(PeriodKindNumber));
            writer.WriteAttributeString("ColumnRefer", XmlGateConvert.ToString(ColumnRefer));
            writer.WriteAttributeString("ColumnName", XmlGateConvert.ToString(ColumnName));
            writer.WriteAttributeString("SingleFolderOnly", XmlGateConvert.ToString(SingleFolderOnly));
            writer.WriteAttributeString("UseDefaultTemplateForBrowse", XmlGateConvert.ToString(UseDefaultTemplateForBrowse));
            writer.WriteAttributeString("UseDefaultTemplateForForm", XmlGateConvert.ToString(UseDefaultTemplateForForm));
            writer.WriteAttributeString("PrimaryKeyName", XmlGateConvert.ToString(PrimaryKeyName));
            writer.WriteAttributeString("NetConflictWinner", XmlGateConvert.ToString(NetConflictWinner));
            writer.WriteAttributeString("IomDateColumn", XmlGateConvert.ToString(IomDateColumn));
            writer.WriteAttributeString("MultiDbBaseClass", XmlGateConvert.ToString(MultiDbBaseClass));
            writer.WriteAttributeString("MultiDbSet", XmlGateConvert.ToString(MultiDbSet));
            writer.WriteAttributeString("IsLicensed", XmlGateConvert.ToString(IsLicensed));
            writer.WriteAttributeString("SymbolicName", XmlGateConvert.ToString(SymbolicName));
        }
        /// <summary>
        /// Class number
        /// </summary>
        public int ClassNumber { get; set; }
        /// <summary>
        /// Config class number
        /// </summary>
        public int? ConfigClassNumber { get; set; }
        /// <summary>
        /// Has config
        /// </summary>
        public bool HasConfig { get; set; }
        /// <summary>
        /// Author number
        /// </summary>
        public int AuthorNumber { get; set; }
        /// <summary>
        /// Name in current language
        /// </summary>
        public string Name { get => this.LocalizedNames?.DefaultText; }
        /// <summary>
        /// Name in specified language (LangId)
        /// </summary>
        /// <param name="langId"></param>
        /// <returns></returns>
        public string GetName(string langId) => this.LocalizedNames?.GetText(langId) ?? string.Empty;

        /// <summary>
        /// Localized texts (translate)
        /// </summary>
        public LocalizedTextInfoList LocalizedNames { get; set; }

        /// <summary>
        /// Icon name
        /// </summary>
        public string IconName { get; set; }
        /// <summary>
        /// Is configuration
        /// </summary>
        public bool IsConfig { get; set; }
        /// <summary>
        /// Base table
        /// </summary>
        public string BaseTable { get; set; }
        /// <summary>
        /// Master table has more classes (separate by ClassId)
        /// </summary>
        public bool MasterTableHasMoreClasses { get; set; }
        /// <summary>
        /// Entry table has more classes (separate by ClassId)
        /// </summary>
        public bool EntriesTableHasMoreClasses { get; set; }
        /// <summary>
        /// Master table
        /// </summary>
        public string MasterTable { get; set; }
        /// <summary>
        /// Entry table
        /// </summary>
        public string EntriesTable { get; set; }
        /// <summary>
        /// Master table UDA
        /// </summary>
        public string MasterTableUDA { get; set; }
        /// <summary>
        /// Entry table UDA
        /// </summary>
        public string EntriesTableUDA { get; set; }
        /// <summary>
        /// Enabled UDA
        /// </summary>
        public bool EnabledUDA { get; set; }
        /// <summary>
        /// Enabled UDA in entries
        /// </summary>
        public bool EnabledEntriesUDA { get; set; }
        /// <summary>
        /// Instance
        /// </summary>
        public string Instance { get; set; }
        /// <summary>
        /// Namespace
        /// </summary>
        public string Namespace { get; set; }
        /// <summary>
        /// Owner namespace
        /// </summary>
        public string OwnerNamespace { get; set; }
        /// <summary>
        /// Master form
        /// </summary>
        public string MasterForm { get; set; }
        /// <summary>
        /// Entries form
        /// </summary>
        public string EntriesForm { get; set; }
        /// <summary>
        /// Is Subject
        /// </summary>
        public bool IsSubject { get; set; }
        /// <summary>
        /// Is non subject
        /// </summary>
        public bool IsNonSubject { get; set; }
        /// <summary>
        /// Has entries
        /// </summary>
        public bool HasEntries { get; set; }
        /// <summary>
        /// Workflow events
        /// </summary>
        public bool WorkflowEvents { get; set; }
        /// <summary>
        /// Copy system attributes
        /// </summary>
        public bool CopySystemAttr { get; set; }
        /// <summary>
        /// Uses periods
        /// </summary>
        public bool UsesPeriods { get; set; }
        /// <summary>
        /// Record period validity
        /// </summary>
        public int RecordPeriodValidity { get; set; }
        /// <summary>
        /// Period kind number
        /// </summary>
        public int PeriodKindNumber { get; set; }
        /// <summary>
        /// Column refer
        /// </summary>
        public string ColumnRefer { get; set; }
        /// <summary>
        /// Column name
        /// </summary>
        public string ColumnName { get; set; }
        /// <summary>
        /// Single folder only
        /// </summary>
        public bool SingleFolderOnly { get; set; }
        /// <summary>
        /// Use default template for browse
        /// </summary>
        public bool UseDefaultTemplateForBrowse { get; set; }
        /// <summary>
        /// Use default template for form
        /// </summary>
        public bool UseDefaultTemplateForForm { get; set; }
        /// <summary>
        /// Primary key name
        /// </summary>
        public string PrimaryKeyName { get; set; }
        /// <summary>
        /// Net conflict winner
        /// </summary>
        public string NetConflictWinner { get; set; }
        /// <summary>
        /// IOM date column
        /// </summary>
        public string IomDateColumn { get; set; }
        /// <summary>
        /// MultiDb base class
        /// </summary>
        public int? MultiDbBaseClass { get; set; }
        /// <summary>
        /// MultiDb set
        /// </summary>
        public bool MultiDbSet { get; set; }
        /// <summary>
        /// Is licensed
        /// </summary>
        public bool IsLicensed { get; set; }
        /// <summary>
        /// Symbolic name
        /// </summary>
        public string SymbolicName { get; set; }
    }

    /// <summary>
    /// Repozitory ClassInfo data for one class
    /// </summary>
    public sealed class ClassDefinition {
        /// <summary>
        /// This element name must match the case label in RepoClassInfoRequest and
        /// ClassDefinitionList, which select definitions by it.
        /// </summary>
        internal const string ClassElementName = "CLASSDEFINITION";

        /// <summary>
        /// Repozitory solved data of class
        /// </summary>
        public ClassDefinition() {}

        /// <summary>
        /// Repozitory solved data of class
        /// </summary>
        /// <param name="authorNamespace">Class namespace</param>
        /// <param name="classSymbolicName">Class symbolic name</param>
        /// <param name="plural">IS plural, defaul = true</param>
        public ClassDefinition(string authorNamespace, string classSymbolicName, bool plural = true) {
            AuthorNamespace = authorNamespace;
            ClassSymbolicName = classSymbolicName;
            Plural = plural;
        }

        /// <summary>
        /// Only attributes are read and the reader does not move, so callers must skip the element
        /// themselves afterwards.
        /// </summary>
        internal ClassDefinition(XmlReader reader) {
            AuthorNamespace = XmlGateConvert.ToString(reader.GetAttribute("AuthorNamespace"));
            ClassSymbolicName = XmlGateConvert.ToString(reader.GetAttribute("ClassSymbolicName"));
            // A missing Plural attribute reads as true, the same default the public constructors
            // use.
            Plural = XmlGateConvert.ToBoolean(reader.GetAttribute("Plural"),true);
        }

        /// <summary>
        /// Write to <paramref name="writer"/>
        /// </summary>
        /// <param name="writer"></param>
        public void Write(XmlWriter writer) {
            writer.WriteStartElement(ClassElementName);
            WriteClassDefinitionAttributes(writer);
            writer.WriteEndElement();
        }
        /// <summary>
        /// The attribute names here must match those read in the reader constructor above.
        /// </summary>
        internal void WriteClassDefinitionAttributes(XmlWriter writer) {
            writer.WriteAttributeString("AuthorNamespace", XmlGateConvert.ToString(AuthorNamespace));
            writer.WriteAttributeString("ClassSymbolicName", XmlGateConvert.ToString(ClassSymbolicName));
            writer.WriteAttributeString("Plural", XmlGateConvert.ToString(Plural));
        }

        /// <summary>
        /// Class namespace
        /// </summary>
        public string AuthorNamespace { get; set; }
        /// <summary>
        /// Class class symbolic name
        /// </summary>
        public string ClassSymbolicName { get; set; }
        /// <summary>
        /// Is plural
        /// </summary>
        public bool Plural { get; set; }
    }
    /// <summary>
    /// List of <see cref="ClassDefinition"/>
    /// </summary>
    public sealed class ClassDefinitionList : ServiceGateList<ClassDefinition> {
        internal const string ClassElementName = "CLASSDEFINITIONS";

        /// <summary>
        /// Writes self to <paramref name="writer"/>, atr element is <see cref="ClassElementName"/>
        /// </summary>
        public void Write(XmlWriter writer) {
            // This wraps the items in a CLASSDEFINITIONS element. The request writer writes each
            // definition directly, without this wrapper.
            this.Write(writer, ClassElementName);
        }
        /// <summary>
        /// New instance of <see cref="ClassDefinitionList"/>
        /// </summary>
        public ClassDefinitionList() { }

        /// <summary>
        /// Writes self to <paramref name="writer"/>, atr element is <paramref name="classElementName"/>
        /// </summary>
        public void Write(XmlWriter writer, string classElementName) {
            // With a null or empty element name the items are written bare, with no wrapping
            // element, and the start and end tags are both left out together.
            if (!string.IsNullOrEmpty(classElementName)) writer.WriteStartElement(classElementName);
            foreach (ClassDefinition classDefinition in this) {
                classDefinition.Write(writer);
            }
            if (!string.IsNullOrEmpty(classElementName)) writer.WriteEndElement();
        }
        internal ClassDefinitionList(XmlReader reader) {
            if (XmlReadingSupport.MoveToFirstChildElement(reader)) {
                int depth = reader.Depth;

                // Only CLASSDEFINITION children are accepted. Any other element is passed to
                // ThrowHelper.UnexpectedElement.
                while (reader.Depth == depth) {
                    switch (reader.Name) {
                        case "CLASSDEFINITION":
                            // Unlike the request reader, this keeps definitions even when their
                            // namespace or symbolic name is empty. The constructor reads only
                            // attributes, so the element is then skipped.
                            this.Add(new ClassDefinition(reader));
                            XmlReadingSupport.SkipCurrentElement(reader);
                            break;
                        default:
                            ThrowHelper.UnexpectedElement(reader, "column");
                            break;
                    }
                }
                // This consumes the CLASSDEFINITIONS end tag, only when it had children.
                reader.ReadEndElement();
            }
        }
        /// <summary>
        /// Copy items from <paramref name="classDefinitions"/> to self, without Clear.
        /// </summary>
        public void AddRange(ClassDefinitionList classDefinitions) {
            // Items are appended after the existing ones. Duplicates are not removed.
            base.AddRange(classDefinitions);
        }
    }
}
