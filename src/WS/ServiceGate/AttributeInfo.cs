using System;
using System.Xml;

namespace Velmetia.WS.ServiceGate
{
    /// <summary>
    /// Information about one attribute (class column).
    /// </summary>
    public sealed class AttributeInfo
    {
        /// <summary>
        /// Element name that Write emits and that AttributeInfoList matches when reading, so both
        /// sides must keep the same value.
        /// </summary>
        internal const string ClassElementName = "ATTRIBUTEINFO";

        #region EditStyleInfo

        /// <summary>
        /// Edit Style Info for the attribute. 
        /// <para>It is a temporary solution for the new edit style definition</para> 
        /// <para>It will be replaced by a regular property.</para>
        /// </summary>
        public EditStyleInfo EditStyleInfo = new EditStyleInfo();
        #endregion

        #region Constructor

        /// <summary>
        /// Default Constructor
        /// </summary>
        public AttributeInfo()
        {
        }
        #endregion

        #region Reading
        /// <summary>
        /// Reads an ATTRIBUTEINFO element whose start tag is already current. Values are looked up
        /// by attribute name, so their order in the XML does not matter, but each name must match
        /// the one used in WriteAttributeInfoAttributes or the value is lost on a round trip.
        /// </summary>
        internal AttributeInfo(XmlReader reader)
        {
            // start element already read
            this.ClassNumber = XmlGateConvert.ToInt32(reader.GetAttribute(nameof(this.ClassNumber)));
            // Each attribute name comes from nameof, so renaming a property changes the XML name
            // and breaks data written under the old name.
            this.AttributeNumber = XmlGateConvert.ToInt32(reader.GetAttribute(nameof(this.AttributeNumber)));
            this.DBName = XmlGateConvert.ToString(reader.GetAttribute(nameof(this.DBName)));
            this.DataType = XmlGateConvert.ToString(reader.GetAttribute(nameof(this.DataType)));
            this.DataTypeString = XmlGateConvert.ToString(reader.GetAttribute(nameof(this.DataTypeString)));
            // OrderNumber is the only nullable number here, so a missing value can stay null
            // rather than becoming 0.
            this.OrderNumber = XmlGateConvert.ToNullableInt32(reader.GetAttribute(nameof(this.OrderNumber)));
            this.Expression = XmlGateConvert.ToString(reader.GetAttribute(nameof(this.Expression)));
            this.IsExpression = XmlGateConvert.ToBoolean(reader.GetAttribute(nameof(this.IsExpression)));
            this.EditStyle = XmlGateConvert.ToString(reader.GetAttribute(nameof(this.EditStyle)));
            this.Replicate = XmlGateConvert.ToBoolean(reader.GetAttribute(nameof(this.Replicate)));
            this.IsMassChangeDenied = XmlGateConvert.ToBoolean(reader.GetAttribute(nameof(this.IsMassChangeDenied)));
            this.IsRequired = XmlGateConvert.ToBoolean(reader.GetAttribute(nameof(this.IsRequired)));
            this.IsName = XmlGateConvert.ToBoolean(reader.GetAttribute(nameof(this.IsName)));
            this.IsRefer = XmlGateConvert.ToBoolean(reader.GetAttribute(nameof(this.IsRefer)));
            this.IsFullName = XmlGateConvert.ToBoolean(reader.GetAttribute(nameof(this.IsFullName)));
            this.IsDefaultDenied = XmlGateConvert.ToBoolean(reader.GetAttribute(nameof(this.IsDefaultDenied)));
            this.IsDomesticCurrencyAmountFlag = XmlGateConvert.ToBoolean(reader.GetAttribute(nameof(this.IsDomesticCurrencyAmountFlag)));
            this.IsHiddenValue = XmlGateConvert.ToBoolean(reader.GetAttribute(nameof(this.IsHiddenValue)));
            this.DoNotCopy = XmlGateConvert.ToBoolean(reader.GetAttribute(nameof(this.DoNotCopy)));
            this.ShowInUserMode = XmlGateConvert.ToString(reader.GetAttribute(nameof(this.ShowInUserMode)));
            // The literal "Name" equals nameof(this.Name) used when writing. Name itself is
            // read-only and derived from LocalizedNames, so the raw text is parsed into the list
            // instead.
            this.LocalizedNames = XmlGateConvert.ToLocalizedTexts(reader.GetAttribute("Name"));
            // "ShortName" likewise pairs with nameof(this.ShortName) on the write side.
            this.LocalizedShortNames = XmlGateConvert.ToLocalizedTexts(reader.GetAttribute("ShortName"));
            this.Description = XmlGateConvert.ToString(reader.GetAttribute(nameof(this.Description)));
            this.IsMasterAttribute = XmlGateConvert.ToBoolean(reader.GetAttribute(nameof(this.IsMasterAttribute)));
            this.IsEntryAttribute = XmlGateConvert.ToBoolean(reader.GetAttribute(nameof(this.IsEntryAttribute)));
            this.IsMasterUdaAttribute = XmlGateConvert.ToBoolean(reader.GetAttribute(nameof(this.IsMasterUdaAttribute)));
            this.IsEntryUdaAttribute = XmlGateConvert.ToBoolean(reader.GetAttribute(nameof(this.IsEntryUdaAttribute)));
            this.PersonalData = XmlGateConvert.ToBoolean(reader.GetAttribute(nameof(this.PersonalData)));
            this.SymbolicName = XmlGateConvert.ToString(reader.GetAttribute(nameof(this.SymbolicName)));

            // Child elements are handled only when the helper reports one. Otherwise the end tag
            // is not consumed here.
            if (XmlReadingSupport.MoveToFirstChildElement(reader))
            {
                // Remembers the depth of the first child. The loop ends when the reader leaves
                // that level, which happens at the parent's end tag.
                int depth = reader.Depth;
                // Each branch must move the reader past the element it handles. A branch that does
                // not advance would repeat this loop forever on the same element.
                while (reader.Depth == depth)
                {
                    switch (reader.Name)
                    {
                        case "EDITSTYLEINFO":
                            // Replaces the default instance created by the field initializer, so
                            // EditStyleInfo is never left null after reading.
                            this.EditStyleInfo = new EditStyleInfo(reader);
                            break;

                        default:
                            // EDITSTYLEINFO is the only child element accepted. Any other name is
                            // handed to ThrowHelper.
                            ThrowHelper.UnexpectedElement(reader, EditStyleInfo.ClassElementName);
                            break;
                    }
                }
                // Consumes the ATTRIBUTEINFO end tag. This happens only on the path where children
                // were present.
                reader.ReadEndElement();
            }
        }
        #endregion

        #region Writing

        /// <summary>
        /// Write this instance
        /// </summary>
        /// <param name="writer"></param>
        public void Write(XmlWriter writer)
        {
            // Writes one ATTRIBUTEINFO element: its attributes first, then the EDITSTYLEINFO
            // child.
            writer.WriteStartElement(ClassElementName);
            // Must come before any child content, because XmlWriter cannot add attributes to an
            // element once a child has been started.
            this.WriteAttributeInfoAttributes(writer);
            // Relies on EditStyleInfo being non-null. The field initializer and the reader both
            // assign an instance.
            this.EditStyleInfo.Write(writer);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes only the attributes, with no start or end tag, so a caller can place them on an
        /// element it has already opened.
        /// </summary>
        internal void WriteAttributeInfoAttributes(XmlWriter writer)
        {
            // Write order differs from read order. This is harmless because reading looks values
            // up by name.
            writer.WriteAttributeString(nameof(this.AttributeNumber), XmlGateConvert.ToString(this.AttributeNumber));
            writer.WriteAttributeString(nameof(this.ClassNumber), XmlGateConvert.ToString(this.ClassNumber));
            writer.WriteAttributeString(nameof(this.DBName), XmlGateConvert.ToString(this.DBName));
            writer.WriteAttributeString(nameof(this.DataType), XmlGateConvert.ToString(this.DataType));
            writer.WriteAttributeString(nameof(this.DataTypeString), XmlGateConvert.ToString(this.DataTypeString));
            writer.WriteAttributeString(nameof(this.OrderNumber), XmlGateConvert.ToString(this.OrderNumber));
            writer.WriteAttributeString(nameof(this.Expression), XmlGateConvert.ToString(this.Expression));
            writer.WriteAttributeString(nameof(this.IsExpression), XmlGateConvert.ToString(this.IsExpression));
            writer.WriteAttributeString(nameof(this.EditStyle), XmlGateConvert.ToString(this.EditStyle));
            writer.WriteAttributeString(nameof(this.Replicate), XmlGateConvert.ToString(this.Replicate));
            writer.WriteAttributeString(nameof(this.IsMassChangeDenied), XmlGateConvert.ToString(this.IsMassChangeDenied));
            writer.WriteAttributeString(nameof(this.IsRequired), XmlGateConvert.ToString(this.IsRequired));
            writer.WriteAttributeString(nameof(this.IsName), XmlGateConvert.ToString(this.IsName));
            writer.WriteAttributeString(nameof(this.IsRefer), XmlGateConvert.ToString(this.IsRefer));
            writer.WriteAttributeString(nameof(this.IsFullName), XmlGateConvert.ToString(this.IsFullName));
            writer.WriteAttributeString(nameof(this.IsDefaultDenied), XmlGateConvert.ToString(this.IsDefaultDenied));
            writer.WriteAttributeString(nameof(this.IsDomesticCurrencyAmountFlag), XmlGateConvert.ToString(this.IsDomesticCurrencyAmountFlag));
            writer.WriteAttributeString(nameof(this.IsHiddenValue), XmlGateConvert.ToString(this.IsHiddenValue));
            writer.WriteAttributeString(nameof(this.DoNotCopy), XmlGateConvert.ToString(this.DoNotCopy));
            writer.WriteAttributeString(nameof(this.ShowInUserMode), XmlGateConvert.ToString(this.ShowInUserMode));
            // The XML carries the full localized list under "Name", not the single
            // default-language text that the Name property returns.
            writer.WriteAttributeString(nameof(this.Name), XmlGateConvert.ToString(this.LocalizedNames));
            writer.WriteAttributeString(nameof(this.ShortName), XmlGateConvert.ToString(this.LocalizedShortNames));
            writer.WriteAttributeString(nameof(this.Description), XmlGateConvert.ToString(this.Description));
            writer.WriteAttributeString(nameof(this.IsMasterAttribute), XmlGateConvert.ToString(this.IsMasterAttribute));
            writer.WriteAttributeString(nameof(this.IsEntryAttribute), XmlGateConvert.ToString(this.IsEntryAttribute));
            writer.WriteAttributeString(nameof(this.IsMasterUdaAttribute), XmlGateConvert.ToString(this.IsMasterUdaAttribute));
            writer.WriteAttributeString(nameof(this.IsEntryUdaAttribute), XmlGateConvert.ToString(this.IsEntryUdaAttribute));
            writer.WriteAttributeString(nameof(this.PersonalData), XmlGateConvert.ToString(this.PersonalData));
            writer.WriteAttributeString(nameof(this.SymbolicName), XmlGateConvert.ToString(this.SymbolicName));
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Attribute number
        /// </summary>
        public int AttributeNumber { get; set; }

        /// <summary>
        /// Class number
        /// </summary>
        public int ClassNumber { get; set; }

        /// <summary>
        /// Database attribute name
        /// </summary>
        public string DBName { get; set; }

        /// <summary>
        /// Data type
        /// </summary>
        public string DataType { get; set; }

        /// <summary>
        /// Data type text
        /// </summary>
        public string DataTypeString { get; set; }

        /// <summary>
        /// Sequence number
        /// </summary>
        public int? OrderNumber { get; set; }

        /// <summary>
        /// Value decoding expression
        /// </summary>
        public string Expression { get; set; }

        /// <summary>
        /// Flag identifying whether attribute is calculated
        /// </summary>
        public bool IsExpression { get; set; }

        /// <summary>
        /// Edit style text
        /// </summary>
        public string EditStyle { get; set; }

        /// <summary>
        /// Replication info
        /// </summary>
        public bool Replicate { get; set; }

        /// <summary>
        /// Mass change info
        /// </summary>
        public bool IsMassChangeDenied { get; set; }

        /// <summary>
        /// Flag identifying whether attribute cannot contain null value
        /// </summary>
        public bool IsRequired { get; set; }

        /// <summary>
        /// Flag identifying whether this is the name of class entry
        /// </summary>
        public bool IsName { get; set; }

        /// <summary>
        /// Flag identifying whether this is the designation of class entry
        /// </summary>
        public bool IsRefer { get; set; }

        /// <summary>
        /// Flag identifying whether this is the full designation of class entry
        /// </summary>
        public bool IsFullName { get; set; }

        /// <summary>
        /// Default info
        /// </summary>
        public bool IsDefaultDenied { get; set; }

        /// <summary>
        /// Domestic/Transaction currency info
        /// </summary>
        public bool IsDomesticCurrencyAmountFlag { get; set; }

        /// <summary>
        /// Visiblity info ( explicit "N")
        /// </summary>
        public bool IsHiddenValue { get; set; }

        /// <summary>
        /// Copy info
        /// </summary>
        public bool DoNotCopy { get; set; }

        /// <summary>
        /// Text concerning displaying on the server
        /// </summary>
        public string ShowInUserMode { get; set; }

        /// <summary>
        /// Column name in default language
        /// </summary>
        public string Name => this.LocalizedNames?.DefaultText;

        /// <summary>
        /// Column short name in default language
        /// </summary>
        public string ShortName => this.LocalizedShortNames?.DefaultText;

        /// <summary>
        /// Returns a name in a specific language.
        /// The language code is specified by the <paramref name="langId"/>.
        /// </summary>
        /// <param name="langId"></param>
        /// <returns></returns>
        public string GetName(string langId)
        {
            // Returns an empty string, never null, when no localized names were set. A null result
            // from GetText is also turned into an empty string.
            return this.LocalizedNames?.GetText(langId) ?? String.Empty;
        }

        /// <summary>
        /// Returns a short name in a specific language.
        /// The language code is specified by the <paramref name="langId"/>.
        /// </summary>
        /// <param name="langId"></param>
        /// <returns></returns>
        public string GetShortName(string langId)
        {
            // Same fallback as GetName: an empty string when the list or the text is missing.
            return this.LocalizedShortNames?.GetText(langId) ?? String.Empty;
        }

        /// <summary>
        /// Column name
        /// </summary>
        public LocalizedTextInfoList LocalizedNames { get; set; }

        /// <summary>
        /// Short name
        /// </summary>
        public LocalizedTextInfoList LocalizedShortNames { get; set; }

        /// <summary>
        /// Information text
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Attribute is master attribute
        /// </summary>
        public bool IsMasterAttribute { get; set; }

        /// <summary>
        /// Attribute is entry attribute
        /// </summary>
        public bool IsEntryAttribute { get; set; }

        /// <summary>
        /// Attribute belongs to master user defined attribute
        /// </summary>
        public bool IsMasterUdaAttribute { get; set; }

        /// <summary>
        /// Attribute belongs to entry user defined attribute
        /// </summary>
        public bool IsEntryUdaAttribute { get; set; }

        /// <summary>
        /// Personal data
        /// </summary>
        public bool PersonalData { get; set; }

        /// <summary>
        /// Symbolic name
        /// </summary>
        public string SymbolicName { get; set; }
        #endregion
    }
}
