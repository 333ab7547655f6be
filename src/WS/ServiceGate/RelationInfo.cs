using System;
using System.Linq;
using System.Xml;

namespace Velmetia.WS.ServiceGate
{
    /// <summary>
    /// A relation metadata info - between two classes, for two foldres, in class
    /// </summary>
    public sealed class RelationInfo
    {
        /// <summary>
        /// Element name shared by Write and by both relation list readers.
        /// </summary>
        internal const string ClassElementName = "RELATIONINFO";

        #region Constructor
        /// <summary>
        /// Default Constructor
        /// </summary>
        public RelationInfo() { }
        #endregion

        #region Read/Receive / Write

        /// <summary>
        /// Reads a RELATIONINFO element whose start tag is already current. Values are matched by
        /// attribute name, which must equal the names written in WriteRelationInfoAttributes.
        /// </summary>
        internal RelationInfo(XmlReader reader)
        {
            // start element already read
            this.RelationNumber = XmlGateConvert.ToInt32(reader.GetAttribute(nameof(RelationNumber)));
            // Attribute names come from nameof, so renaming a property changes the XML contract.
            this.ClassNumber = XmlGateConvert.ToInt32(reader.GetAttribute(nameof(ClassNumber)));
            this.TemplateNumberOnTab = XmlGateConvert.ToInt32(reader.GetAttribute(nameof(TemplateNumberOnTab)));
            this.FolderNumber = XmlGateConvert.ToInt32(reader.GetAttribute(nameof(FolderNumber)));
            this.ColumnName = XmlGateConvert.ToString(reader.GetAttribute(nameof(ColumnName)));
            this.Direction = XmlGateConvert.ToString(reader.GetAttribute(nameof(Direction)));
            this.Type = XmlGateConvert.ToString(reader.GetAttribute(nameof(Type)));
            this.IsStatic = XmlGateConvert.ToBoolean(reader.GetAttribute(nameof(IsStatic)));
            this.IsDynamic = XmlGateConvert.ToBoolean(reader.GetAttribute(nameof(IsDynamic)));
            // Stays null when the attribute is absent, unlike the int fields above it.
            this.OrderNumber = XmlGateConvert.ToNullableInt32(reader.GetAttribute(nameof(OrderNumber)));
            this.LeftCardinality = XmlGateConvert.ToString(reader.GetAttribute(nameof(LeftCardinality)));
            this.RightCardinality = XmlGateConvert.ToString(reader.GetAttribute(nameof(RightCardinality)));
            this.LeftTransformation = XmlGateConvert.ToString(reader.GetAttribute(nameof(LeftTransformation)));
            this.RightTransformation = XmlGateConvert.ToString(reader.GetAttribute(nameof(RightTransformation)));
            this.IsRequired = XmlGateConvert.ToBoolean(reader.GetAttribute(nameof(IsRequired)));
            this.DontReplicate = XmlGateConvert.ToBoolean(reader.GetAttribute(nameof(DontReplicate)));
            this.RelColumnRefer = XmlGateConvert.ToString(reader.GetAttribute(nameof(RelColumnRefer)));
            this.RelColumnName = XmlGateConvert.ToString(reader.GetAttribute(nameof(RelColumnName)));
            // Parses a comma-separated list. Empty pieces are dropped, so "3,,7" gives [3, 7] and
            // an empty value gives an empty array. A piece that is not an integer makes
            // Int32.Parse throw.
            var folderNumbers = XmlGateConvert.ToString(reader.GetAttribute(nameof(RelFolderNumbers))).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(i => Int32.Parse(i));
            // ToArray runs the deferred Select here, so any parse error surfaces during
            // construction.
            this.RelFolderNumbers = folderNumbers.ToArray();
            // Same comma-separated format as RelFolderNumbers.
            var classNumbers = XmlGateConvert.ToString(reader.GetAttribute(nameof(RelClassNumbers))).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(i => Int32.Parse(i));
            this.RelClassNumbers = classNumbers.ToArray();
            this.TransferOnNewEntry = XmlGateConvert.ToBoolean(reader.GetAttribute(nameof(TransferOnNewEntry)));
            this.TransferOnTransformedRecord = XmlGateConvert.ToBoolean(reader.GetAttribute(nameof(TransferOnTransformedRecord)));
            this.HideOnLeft = XmlGateConvert.ToBoolean(reader.GetAttribute(nameof(HideOnLeft)));
            this.HideOnRight = XmlGateConvert.ToBoolean(reader.GetAttribute(nameof(HideOnRight)));
            this.ShowColumnOnLeft = XmlGateConvert.ToString(reader.GetAttribute(nameof(ShowColumnOnLeft)));
            this.ShowColumnOnRight = XmlGateConvert.ToString(reader.GetAttribute(nameof(ShowColumnOnRight)));
            this.DontShowFolderListOnLeft = XmlGateConvert.ToBoolean(reader.GetAttribute(nameof(DontShowFolderListOnLeft)));
            this.DontShowFolderListOnRight = XmlGateConvert.ToBoolean(reader.GetAttribute(nameof(DontShowFolderListOnRight)));
            this.IsHiddenValue = XmlGateConvert.ToBoolean(reader.GetAttribute(nameof(IsHiddenValue)));
            this.DoNotCopy = XmlGateConvert.ToBoolean(reader.GetAttribute(nameof(DoNotCopy)));
            this.DoNotCopyFromRight = XmlGateConvert.ToBoolean(reader.GetAttribute(nameof(DoNotCopyFromRight)));
            this.DoNotAddFolderTest = XmlGateConvert.ToBoolean(reader.GetAttribute(nameof(DoNotAddFolderTest)));
            this.ShowInUserMode = XmlGateConvert.ToString(reader.GetAttribute(nameof(ShowInUserMode)));
            this.IsMasterRelation = XmlGateConvert.ToBoolean(reader.GetAttribute(nameof(IsMasterRelation)));
            this.IsEntriesRelation = XmlGateConvert.ToBoolean(reader.GetAttribute(nameof(IsEntriesRelation)));
            this.PersonalData = XmlGateConvert.ToBoolean(reader.GetAttribute(nameof(PersonalData)));
            this.IsMassChangeDenied = XmlGateConvert.ToBoolean(reader.GetAttribute(nameof(IsMassChangeDenied)));
            this.IsDefaultDenied = XmlGateConvert.ToBoolean(reader.GetAttribute(nameof(IsDefaultDenied)));
            // "LeftName" matches nameof(LeftName) on the write side. LeftName is derived, so the
            // raw text goes into LocalizedLeftNames.
            this.LocalizedLeftNames = XmlGateConvert.ToLocalizedTexts(reader.GetAttribute("LeftName"));
            // "RightName" pairs with nameof(RightName) in the same way.
            this.LocalizedRightNames = XmlGateConvert.ToLocalizedTexts(reader.GetAttribute("RightName"));
            // Set only when the attribute is present and non-empty. Otherwise IsUdaRelation keeps
            // its default of false.
            if (!string.IsNullOrEmpty(reader.GetAttribute(nameof(IsUdaRelation))))
                this.IsUdaRelation = XmlGateConvert.ToBoolean(reader.GetAttribute(nameof(IsUdaRelation)));
            this.SymbolicNameLeft = XmlGateConvert.ToString(reader.GetAttribute(nameof(SymbolicNameLeft)));
            this.SymbolicNameRight = XmlGateConvert.ToString(reader.GetAttribute(nameof(SymbolicNameRight)));

            // RELATIONINFO has no accepted child elements. Any child found is handed to
            // ThrowHelper.
            if (XmlReadingSupport.MoveToFirstChildElement(reader))
            {
                // The loop runs only while the reader stays at the first child's depth.
                int depth = reader.Depth;
                while (reader.Depth == depth)
                {
                    switch (reader.Name)
                    {
                        default:
                            ThrowHelper.UnexpectedElement(reader, "headerStyle", "bodyStyle");
                            break;
                    }
                }
                // Consumes the end tag only on the path where a child was found.
                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// Write this instance
        /// </summary>
        /// <param name="writer"></param>
        public void Write(XmlWriter writer)
        {
            // Writes a RELATIONINFO element that carries attributes only.
            writer.WriteStartElement(ClassElementName);
            // Must run before WriteEndElement so the attributes attach to this element.
            WriteRelationInfoAttributes(writer);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes attributes only, so the caller must have an element open.
        /// </summary>
        internal void WriteRelationInfoAttributes(XmlWriter writer)
        {
            writer.WriteAttributeString(nameof(RelationNumber), XmlGateConvert.ToString(this.RelationNumber));
            writer.WriteAttributeString(nameof(ClassNumber), XmlGateConvert.ToString(this.ClassNumber));
            writer.WriteAttributeString(nameof(TemplateNumberOnTab), XmlGateConvert.ToString(this.TemplateNumberOnTab));
            writer.WriteAttributeString(nameof(FolderNumber), XmlGateConvert.ToString(this.FolderNumber));
            writer.WriteAttributeString(nameof(ColumnName), XmlGateConvert.ToString(this.ColumnName));
            writer.WriteAttributeString(nameof(Direction), XmlGateConvert.ToString(this.Direction));
            writer.WriteAttributeString(nameof(Type), XmlGateConvert.ToString(this.Type));
            writer.WriteAttributeString(nameof(IsStatic), XmlGateConvert.ToString(this.IsStatic));
            writer.WriteAttributeString(nameof(IsDynamic), XmlGateConvert.ToString(this.IsDynamic));
            writer.WriteAttributeString(nameof(OrderNumber), XmlGateConvert.ToString(this.OrderNumber));
            writer.WriteAttributeString(nameof(LeftCardinality), XmlGateConvert.ToString(this.LeftCardinality));
            writer.WriteAttributeString(nameof(RightCardinality), XmlGateConvert.ToString(this.RightCardinality));
            writer.WriteAttributeString(nameof(LeftTransformation), XmlGateConvert.ToString(this.LeftTransformation));
            writer.WriteAttributeString(nameof(RightTransformation), XmlGateConvert.ToString(this.RightTransformation));
            writer.WriteAttributeString(nameof(IsRequired), XmlGateConvert.ToString(this.IsRequired));
            writer.WriteAttributeString(nameof(DontReplicate), XmlGateConvert.ToString(this.DontReplicate));
            writer.WriteAttributeString(nameof(RelColumnRefer), XmlGateConvert.ToString(this.RelColumnRefer));
            writer.WriteAttributeString(nameof(RelColumnName), XmlGateConvert.ToString(this.RelColumnName));
            // Joins with "," and no spaces, the format the reader splits. [3, 7] becomes "3,7",
            // and an empty or unassigned array becomes "", which reads back as an empty array.
            writer.WriteAttributeString(nameof(RelFolderNumbers), String.Join(",", this.RelFolderNumbers ?? new int[0]));
            // Same comma-separated format as RelFolderNumbers.
            writer.WriteAttributeString(nameof(RelClassNumbers), String.Join(",", this.RelClassNumbers ?? new int[0]));
            writer.WriteAttributeString(nameof(TransferOnNewEntry), XmlGateConvert.ToString(this.TransferOnNewEntry));
            writer.WriteAttributeString(nameof(TransferOnTransformedRecord), XmlGateConvert.ToString(this.TransferOnTransformedRecord));
            writer.WriteAttributeString(nameof(HideOnLeft), XmlGateConvert.ToString(this.HideOnLeft));
            writer.WriteAttributeString(nameof(HideOnRight), XmlGateConvert.ToString(this.HideOnRight));
            writer.WriteAttributeString(nameof(ShowColumnOnLeft), XmlGateConvert.ToString(this.ShowColumnOnLeft));
            writer.WriteAttributeString(nameof(ShowColumnOnRight), XmlGateConvert.ToString(this.ShowColumnOnRight));
            writer.WriteAttributeString(nameof(DontShowFolderListOnLeft), XmlGateConvert.ToString(this.DontShowFolderListOnLeft));
            writer.WriteAttributeString(nameof(DontShowFolderListOnRight), XmlGateConvert.ToString(this.DontShowFolderListOnRight));
            writer.WriteAttributeString(nameof(IsHiddenValue), XmlGateConvert.ToString(this.IsHiddenValue));
            writer.WriteAttributeString(nameof(DoNotCopy), XmlGateConvert.ToString(this.DoNotCopy));
            writer.WriteAttributeString(nameof(DoNotCopyFromRight), XmlGateConvert.ToString(this.DoNotCopyFromRight));
            writer.WriteAttributeString(nameof(DoNotAddFolderTest), XmlGateConvert.ToString(this.DoNotAddFolderTest));
            writer.WriteAttributeString(nameof(ShowInUserMode), XmlGateConvert.ToString(this.ShowInUserMode));
            writer.WriteAttributeString(nameof(IsMasterRelation), XmlGateConvert.ToString(this.IsMasterRelation));
            writer.WriteAttributeString(nameof(IsEntriesRelation), XmlGateConvert.ToString(this.IsEntriesRelation));
            writer.WriteAttributeString(nameof(PersonalData), XmlGateConvert.ToString(this.PersonalData));
            writer.WriteAttributeString(nameof(IsMassChangeDenied), XmlGateConvert.ToString(this.IsMassChangeDenied));
            writer.WriteAttributeString(nameof(IsDefaultDenied), XmlGateConvert.ToString(this.IsDefaultDenied));
            // Writes the full localized list, not the default-language text.
            writer.WriteAttributeString("LeftName", XmlGateConvert.ToString(this.LocalizedLeftNames));
            writer.WriteAttributeString("RightName", XmlGateConvert.ToString(this.LocalizedRightNames));
            // Always written, so a round trip keeps an explicit value even though the reader
            // tolerates its absence.
            writer.WriteAttributeString(nameof(IsUdaRelation), XmlGateConvert.ToString(this.IsUdaRelation));
            writer.WriteAttributeString(nameof(SymbolicNameLeft), XmlGateConvert.ToString(this.SymbolicNameLeft));
            writer.WriteAttributeString(nameof(SymbolicNameRight), XmlGateConvert.ToString(this.SymbolicNameRight));
        }
        #endregion

        #region Public properties

        /// <summary>
        /// Relation number
        /// </summary>
        public int RelationNumber { get; set; }

        /// <summary>
        /// Class number
        /// </summary>
        public int ClassNumber { get; set; }

        /// <summary>
        /// Template number on tab
        /// </summary>
        public int TemplateNumberOnTab { get; set; }

        /// <summary>
        /// Folder number
        /// </summary>
        public int FolderNumber { get; set; }

        /// <summary>
        /// Column name
        /// </summary>
        public string ColumnName { get; set; }

        /// <summary>
        /// Direction
        /// </summary>
        public string Direction { get; set; }

        /// <summary>
        /// Relation type
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Flag identifying whether relation is static
        /// </summary>
        public bool IsStatic { get; set; }

        /// <summary>
        /// Flag identifying whether relation is dynamic
        /// </summary>
        public bool IsDynamic { get; set; }

        /// <summary>
        /// Sequence number
        /// </summary>
        public int? OrderNumber { get; set; }

        /// <summary>
        /// Left cardinality
        /// </summary>
        public string LeftCardinality { get; set; }

        /// <summary>
        /// Right cardinality
        /// </summary>
        public string RightCardinality { get; set; }

        /// <summary>
        /// Left transformation
        /// </summary>
        public string LeftTransformation { get; set; }

        /// <summary>
        /// Right transformation
        /// </summary>
        public string RightTransformation { get; set; }

        /// <summary>
        /// Flag identifying whether relation is required
        /// </summary>
        public bool IsRequired { get; set; }

        /// <summary>
        /// Replication info
        /// </summary>
        public bool DontReplicate { get; set; }

        /// <summary>
        /// Related column refer
        /// </summary>
        public string RelColumnRefer { get; set; }

        /// <summary>
        /// Related column name
        /// </summary>
        public string RelColumnName { get; set; }

        /// <summary>
        /// Related folder numbers
        /// </summary>
        public int[] RelFolderNumbers { get; set; }

        /// <summary>
        /// Related class numbers
        /// </summary>
        public int[] RelClassNumbers { get; set; }

        /// <summary>
        /// Transfer on new entry
        /// </summary>
        public bool TransferOnNewEntry { get; set; }

        /// <summary>
        /// Transfer on transformed record
        /// </summary>
        public bool TransferOnTransformedRecord { get; set; }

        /// <summary>
        /// Hide on left side
        /// </summary>
        public bool HideOnLeft { get; set; }

        /// <summary>
        /// Hide on right side
        /// </summary>
        public bool HideOnRight { get; set; }

        /// <summary>
        /// Column shown on left side
        /// </summary>
        public string ShowColumnOnLeft { get; set; }

        /// <summary>
        /// Column shown on right side
        /// </summary>
        public string ShowColumnOnRight { get; set; }

        /// <summary>
        /// Do not show folder list on left side
        /// </summary>
        public bool DontShowFolderListOnLeft { get; set; }

        /// <summary>
        /// Do not show folder list on right side
        /// </summary>
        public bool DontShowFolderListOnRight { get; set; }

        /// <summary>
        /// Visiblity info
        /// </summary>
        public bool IsHiddenValue { get; set; }

        /// <summary>
        /// Copy info
        /// </summary>
        public bool DoNotCopy { get; set; }

        /// <summary>
        /// Copy from right info
        /// </summary>
        public bool DoNotCopyFromRight { get; set; }

        /// <summary>
        /// Do not add folder test
        /// </summary>
        public bool DoNotAddFolderTest { get; set; }

        /// <summary>
        /// Text concerning displaying on the server
        /// </summary>
        public string ShowInUserMode { get; set; }

        /// <summary>
        /// Relation is master relation
        /// </summary>
        public bool IsMasterRelation { get; set; }

        /// <summary>
        /// Relation is entries relation
        /// </summary>
        public bool IsEntriesRelation { get; set; }

        /// <summary>
        /// Left name in default language
        /// </summary>
        public string LeftName => this.LocalizedLeftNames?.DefaultText;

        /// <summary>
        /// Right name in default language
        /// </summary>
        public string RightName => this.LocalizedRightNames?.DefaultText;

        /// <summary>
        /// Returns a left name in a specific language.
        /// The language code is specified by the <paramref name="langId"/>.
        /// </summary>
        /// <param name="langId"></param>
        /// <returns></returns>
        public string GetLeftName(string langId)
        {
            // Returns an empty string, never null, when the list is missing or has no text for the
            // language.
            return this.LocalizedLeftNames?.GetText(langId) ?? String.Empty;
        }

        /// <summary>
        /// Returns a right name in a specific language.
        /// The language code is specified by the <paramref name="langId"/>.
        /// </summary>
        /// <param name="langId"></param>
        /// <returns></returns>
        public string GetRightName(string langId)
        {
            // Same empty-string fallback as GetLeftName.
            return this.LocalizedRightNames?.GetText(langId) ?? String.Empty;
        }

        /// <summary>
        /// Left name
        /// </summary>
        public LocalizedTextInfoList LocalizedLeftNames { get; set; }

        /// <summary>
        /// Right name
        /// </summary>
        public LocalizedTextInfoList LocalizedRightNames { get; set; }

        /// <summary>
        /// Personal data
        /// </summary>
        public bool PersonalData { get; set; }

        /// <summary>
        /// Mass change info
        /// </summary>
        public bool IsMassChangeDenied { get; set; }

        /// <summary>
        /// Default info
        /// </summary>
        public bool IsDefaultDenied { get; set; }

        /// <summary>
        /// Relation belongs to user defined attributes
        /// </summary>
        public bool IsUdaRelation { get; set; }

        /// <summary>
        /// Symbolic name on left side
        /// </summary>
        public string SymbolicNameLeft { get; set; }

        /// <summary>
        /// Symbolic name on right side
        /// </summary>
        public string SymbolicNameRight { get; set; }
        #endregion
    }
}
