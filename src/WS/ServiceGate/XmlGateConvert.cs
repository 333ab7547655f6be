/*
 * Converts values to and from the text held in XML attributes and elements: booleans, integers,
 * dates, Base64 byte arrays, many enums and localized-text lists. The readers share one pattern.
 * Null or empty input yields a fixed default, the caller's default or an ArgumentNullException.
 * Any other text goes to XmlConvert, DateTime.Parse or a case-insensitive Enum.Parse, whose
 * exceptions pass through unchanged. Most writers emit the enum member name through
 * FirstCharToLower, and a few use fixed keywords. Dates and numbers go through the
 * InternalCultureInfo singleton, so writing and reading use the same dash-separated dates and
 * ungrouped numbers.
 */
using System;
using System.CodeDom.Compiler;
using System.Data.SqlTypes;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace Velmetia.WS.ServiceGate
{
	/// <summary>
	/// Keeps no state of its own; every member is static and works only from its arguments, the
	/// shared InternalCultureInfo and the helper classes it calls.
	/// </summary>
	internal static class XmlGateConvert
	{

		/// <summary>Convert <see cref="bool"/> to string using <see cref="XmlConvert"/> convertor.</summary>
		internal static String FromBoolean(Boolean value)
		{
			// XmlConvert writes lower-case "true"/"false" rather than Boolean.ToString's
			// "True"/"False"; that is the form the readers below accept.
			return XmlConvert.ToString(value);
		}

		/// <summary>Convert byte[] to string in Base64 format.</summary>
		internal static String FromBytes(Byte[] value)
		{
			// An empty array becomes an empty string, which ToBytes(String) rejects and
			// ToBytes(String, Byte[]) replaces with its default, so an empty array does not come
			// back as itself.
			return Convert.ToBase64String(value);
		}

		/// <summary>Convert XmlDom attribute into boolean value.</summary>
        /// <param name="element">XmlDom element with attribute <paramref name="attributeName"/>.</param>
        /// <param name="attributeName">Attribute name to convert.</param>
        /// <param name="defaultValue">Default value for case that attribute is not specified.</param>
        /// <returns>Converted or default value for specified attribute.</returns>
        internal static Boolean XmlDomAttributeValueToBoolean(XmlElement element, String attributeName, Boolean defaultValue)
        {
			// XmlElement.GetAttribute returns an empty string for a missing attribute, so an
			// absent attribute and an empty one both take the default.
			String s = element.GetAttribute(attributeName);
			if (String.IsNullOrEmpty(s)) return defaultValue;
			else
			{
				// Matching is exact and case-sensitive. "True", " true" or "1" raise
				// ApplicationException here, although XmlConvert.ToBoolean would accept "1" and
				// surrounding whitespace.
				if (s == "true") return true;
				else if (s == "false") return false;
				else throw new ApplicationException(string.Format("{0} is not proper value for {1} attribute of {2} element. Should be true/false.", s, attributeName, element.Name));
			}
		}

		/// <summary>Convert string to boolean.</summary>
		internal static Boolean ToTriggerEventsBoolean(String s)
		{
			// Empty input always means false; there is no caller default in this variant.
			if (String.IsNullOrEmpty(s)) return false;
			// ToUpper makes "yes", "Yes" and "YES" all true. Any other non-empty text goes to
			// XmlConvert.ToBoolean, so "1" gives true and "maybe" raises FormatException. The
			// false passed on there is never used, because s is already known to be non-empty.
			String upperValue = s.ToUpper();
			if (upperValue == "YES") return true;
			else if (upperValue == "NO") return false;
			else return ToBoolean(s, false);
		}

		/// <summary>Convert string to boolean.</summary>
		internal static Boolean ToBase64ConversionBoolean(String s)
		{
			// Unlike ToTriggerEventsBoolean, the test is case-sensitive: only "Yes" and "No" match
			// here, and "YES" reaches XmlConvert.ToBoolean and raises FormatException.
			if (String.IsNullOrEmpty(s)) return false;
			if (s == "Yes") return true;
			else if (s == "No") return false;
			else return ToBoolean(s, false);
		}

		/// <summary>Convert string to boolean.</summary>
		internal static Boolean ToBoolean(String s, Boolean defaultValue)
		{
			// Only empty input falls back to the default. Malformed text such as "yes" raises
			// XmlConvert's FormatException instead of returning defaultValue.
			if (String.IsNullOrEmpty(s)) return defaultValue;
			else return XmlConvert.ToBoolean(s);
		}

		/// <summary>Convert string to boolean. If conversion fails then throw ApplicationException.</summary>
		internal static Boolean ToBoolean(String s)
		{
			// An empty string also raises ArgumentNullException, with no parameter name. Non-empty
			// text that XmlConvert rejects surfaces as a FormatException.
			if (String.IsNullOrEmpty(s)) throw new ArgumentNullException();
			return XmlConvert.ToBoolean(s);
		}

		/// <summary>Convert string (Base64 encoded) to byte array.</summary>
		internal static Byte[] ToBytes(String s, Byte[] defaultValue)
		{
			// The default is returned as given and may itself be null.
			if (String.IsNullOrEmpty(s)) return defaultValue;
			else return ToBytes(s);
		}

		/// <summary>Convert string (Base64 encoded) to byte array.</summary>
		internal static Byte[] ToBytes(String s)
		{
			// An empty string is rejected as ArgumentNullException before Base64 decoding is
			// tried.
			if (String.IsNullOrEmpty(s)) throw new ArgumentNullException();
			// Text with a bad length or characters outside the Base64 alphabet raises
			// FormatException from Convert.FromBase64String.
			return Convert.FromBase64String(s);
		}

		/// <summary>Convert string to int.</summary>
		internal static Int32 ToInt32(String s, Int32 defaultValue)
		{
			// XmlConvert parses culture-neutral integer text: "12" gives 12, while "1,000" raises
			// FormatException and "3000000000" raises OverflowException.
			if (String.IsNullOrEmpty(s)) return defaultValue;
			else return XmlConvert.ToInt32(s);
		}

		/// <summary>Convert string to int. If conversion fails then throw ApplicationException.</summary>
		internal static Int32 ToInt32(String s)
		{
			// Empty input raises ArgumentNullException; unlike the overload above, there is no
			// fallback.
			if (String.IsNullOrEmpty(s)) throw new ArgumentNullException();
			return XmlConvert.ToInt32(s);
		}

		/// <summary>Convert string to nullable Int32.</summary>
		internal static Int32? ToNullableInt32(String s)
		{
			// Returning null for empty text lets callers tell an absent value from 0; non-empty
			// invalid text still throws.
			if (String.IsNullOrEmpty(s)) return null;
			return XmlConvert.ToInt32(s);
		}

		/// <summary>Convert string to DateTime.</summary>
		internal static DateTime ToDateTime(String s, DateTime defaultValue)
		{
			// Parsing with InternalCultureInfo lets the yyyy-MM-dd HH:mm:ss text written by
			// ToString(object) read back. Text with only the date part gives midnight.
			if (String.IsNullOrEmpty(s)) return defaultValue;
			else return DateTime.Parse(s, InternalCultureInfo.Current);
		}

		/// <summary>Convert string to DateTime. If conversion fails then throw ApplicationException.</summary>
		internal static DateTime ToDateTime(String s)
		{
			// Whitespace-only text passes this check and then fails inside DateTime.Parse with
			// FormatException.
			if (String.IsNullOrEmpty(s)) throw new System.ArgumentNullException();
			else return DateTime.Parse(s, InternalCultureInfo.Current);
		}

		/// <summary>Convert string to nullable DateTime.</summary>
        /// <param name="s">string</param>
        /// <param name="defaultValue">nullable DateTime</param>
		/// <returns><paramref name="s"/> converted to DateTime? or null if <paramref name="s"/> is empty. If conversion fails then throw ApplicationException.</returns>
		internal static DateTime? ToNullableDateTime(String s, DateTime? defaultValue = null)
        {
			// IsNullOrWhiteSpace, unlike the other readers, sends blank text such as "   " to the
			// default instead of to ToDateTime, where parsing would fail. With the default
			// omitted, blank input gives null.
			if (string.IsNullOrWhiteSpace(s)) return defaultValue;
			return ToDateTime(s);
		}

        /// <summary>Convert string to UInt32. If conversion fails then throw ApplicationException.</summary>
        internal static UInt32 ToUInt32(String s)
        {
            // Empty input raises ArgumentNullException. Other text must be an unsigned integer in
            // XmlConvert's form, or XmlConvert throws.
            if (String.IsNullOrEmpty(s)) throw new ArgumentNullException();
            else return XmlConvert.ToUInt32(s);
        }

        /// <summary>Convert string to UInt32.</summary>
        internal static UInt32 ToUInt32(String s, UInt32 defaultValue)
        {
            // Only empty input takes the default: ToUInt32("", 5) returns 5, while ToUInt32("x",
            // 5) throws.
            if (String.IsNullOrEmpty(s)) return defaultValue;
            else return XmlConvert.ToUInt32(s);
        }

        /// <summary>Convert string to string.</summary>
		internal static String ToString(String s, String defaultValue)
		{
			// Only null and "" are replaced; whitespace-only text is returned unchanged.
			if (String.IsNullOrEmpty(s)) return defaultValue;
			else return s;
		}

        /// <summary>Convert value of unknown type to string.</summary>
        internal static String ToString(object value)
        {
			// Every branch except the localized-text one assigns result or throws. Numbers and
			// DateTime take the IConvertible branch with InternalCultureInfo: 1234.5m becomes
			// "1234.5", and a DateTime uses the general pattern (short date plus long time),
			// giving yyyy-MM-dd HH:mm:ss.
			String result = String.Empty;
			// The order of the tests matters. Bool implements IConvertible, so it is caught first
			// to get XmlConvert's "true" rather than Convert's "True". Null and DBNull both give
			// an empty string.
			if (value == null || value == System.DBNull.Value) result = String.Empty;
			else if (value.GetType() == typeof(bool)) result = XmlConvert.ToString((Boolean)value);
			else if (value is String) result = (String)value;
			else if (value is LocalizedTextInfoList locTexts)
            {
				// The list is written as a JSON array of LocalizedTextItemInfo, the same element
				// type ToLocalizedTexts deserializes on its JSON path. The branch returns directly
				// instead of going through result.
				var locArray = locTexts.ToArray();
				return SerializationHelper.JsonDataContractSerialize<LocalizedTextItemInfo[]>(locArray, new Type[] { typeof(LocalizedTextItemInfo) });
			}
			else if (value is IConvertible) result = Convert.ToString(value, InternalCultureInfo.Current);
			else if (value is IFormattable) result = ((IFormattable)value).ToString(null, InternalCultureInfo.Current);
			else if (value is INullable)
			{
				// SqlTypes structs are not IConvertible or IFormattable, so they reach this
				// branch. A SQL null gives "". SqlDateTime, SqlDecimal and SqlInt32 are unwrapped
				// and recurse into the IConvertible branch. Any other INullable, such as
				// SqlString, raises NotImplementedException.
				INullable valueInullable = (INullable)value;
				if (valueInullable.IsNull) result = String.Empty;
				else if (value is System.Data.SqlTypes.SqlDateTime) result = ToString(((System.Data.SqlTypes.SqlDateTime)value).Value);
				else if (value is System.Data.SqlTypes.SqlDecimal) result = ToString(((System.Data.SqlTypes.SqlDecimal)value).Value);
				else if (value is System.Data.SqlTypes.SqlInt32) result = ToString(((System.Data.SqlTypes.SqlInt32)value).Value);
				else throw new NotImplementedException(String.Format( "Value of unsupported sql type «{0}» ({1}).", value.GetType().ToString(), value.ToString()));
			}
			else if (value is Byte[])
			{
				// Byte arrays are written as Base64, the form ToBytes reads. A type matching no
				// branch raises NotImplementedException naming its type and value.
				result = Convert.ToBase64String((Byte[])value);
			}
			else throw new NotImplementedException(String.Format( "Value of unsupported type «{0}» ({1}).", value.GetType().ToString(), value.ToString()));
			return result;
		}

        /// <summary>Convert <see cref="RecordDataRowScope"/> to string.</summary>
        internal static String FromRecordDataRowScope(RecordDataRowScope value)
        {
            // The member name goes through FirstCharToLower. ToDataRowScope parses with
            // ignoreCase, so the text reads back whatever its casing, and empty text reads as
            // None.
            return value.ToString().FirstCharToLower();
        }

        /// <summary>Convert <see cref="PeriodDataScope"/> to string.</summary>
        internal static String FromPeriodDataScope(PeriodDataScope value)
        {
            // Same scheme; ToPeriodDataScope reads empty text as All, so an empty attribute and an
            // explicit All give the same value.
            return value.ToString().FirstCharToLower();
        }

        /// <summary>Convert <see cref="BrowseType"/> to string.</summary>
        internal static String FromBrowseType(BrowseType value)
        {
            // ToBrowseType, the reader, rejects empty text with ArgumentNullException, so this
            // attribute must always be written.
            return value.ToString().FirstCharToLower();
        }

        /// <summary>Convert <see cref="BrowseRowType"/> to string.</summary>
        internal static String FromBrowseRowType(BrowseRowType value)
        {
            // Read back by ToBrowseRowType, which also rejects empty text.
            return value.ToString().FirstCharToLower();
        }

        /// <summary>Convert <see cref="SortingDirection"/> to string.</summary>
        internal static String FromSortingDirection(SortingDirection value)
        {
            // Fixed keywords replace the member names here, and ToSortingDirection accepts only
            // these exact lower-case forms.
            switch (value)
            {
                case SortingDirection.Ascending:
                    return "asc";
                case SortingDirection.Descending:
                    return "desc";
                default:
                    // A value that is neither member, for example an integer cast to
                    // SortingDirection, raises the exception built by
                    // ThrowHelper.InvalidEnumValue.
                    throw ThrowHelper.InvalidEnumValue(value);
            }
        }

        /// <summary>Convert <see cref="BrowseLookupType"/> to string.</summary>
        internal static String FromBrowseLookupType(BrowseLookupType value)
        {
            // Read back by ToBrowseLookupType, which rejects empty text.
            return value.ToString().FirstCharToLower();
        }

        /// <summary>Convert <see cref="ErrorLevel"/> to string.</summary>
        internal static String FromErrorLevel(ErrorLevel value)
        {
            // Unlike its neighbours, this writer upper-cases the whole name. ToErrorLevel parses
            // with ignoreCase, so the text still reads back, and empty text reads as System.
            return value.ToString().ToUpper();
        }

        /// <summary>Convert <see cref="HorizontalAlign"/> to string.</summary>
        internal static String FromHorizontalAlign(HorizontalAlign value)
        {
            // ToHorizontalAlign reads empty text as NotSet, matching ToVerticalAlign.
            return value.ToString().FirstCharToLower();
        }

        /// <summary>Convert <see cref="ReportType"/> to string.</summary>
        internal static String FromReportType(ReportType value)
        {
            // Read back by ToReportType, which rejects empty text.
            return value.ToString().FirstCharToLower();
        }

        /// <summary>Convert <see cref="EditStyleViewMode"/> to string.</summary>
        internal static String FromDefaultViewMode(EditStyleViewMode value)
        {
            // Read back by ToDefaultViewMode, which rejects empty text.
            return value.ToString().FirstCharToLower();
        }

        /// <summary>Convert <see cref="LogicalOperator"/> to string.</summary>
        internal static String FromLogicalOperator(LogicalOperator value)
        {
            // ToLogicalOperator uses the caller's default for empty text rather than a fixed
            // member.
            return value.ToString().FirstCharToLower();
        }

        /// <summary>Convert <see cref="PeriodKind"/> to string.</summary>
        internal static String FromPeriodKind(PeriodKind value)
        {
            // ToPeriodKind also takes a caller default for empty text.
            return value.ToString().FirstCharToLower();
        }

        /// <summary>Convert <see cref="PrintingFileFormat"/> to string.</summary>
        internal static String FromPrintingFileFormat(PrintingFileFormat value)
        {
            // Read back by ToPrintingFileFormat, which rejects empty text.
            return value.ToString().FirstCharToLower();
        }

        /// <summary>Convert <see cref="PrintingTarget"/> to string.</summary>
        internal static String FromPrintingTarget(PrintingTarget value)
        {
            // Read back by ToPrintingTarget, which rejects empty text.
            return value.ToString().FirstCharToLower();
        }

        /// <summary>Convert <see cref="AuditlogState"/> to string.</summary>
        internal static String FromAuditlogState(AuditlogState value)
        {
            // Read back by ToAuditlogState, which rejects empty text.
            return value.ToString().FirstCharToLower();
        }

        /// <summary>Convert <see cref="ReturnAuditlogDetailType"/> to string.</summary>
        internal static String FromReturnAuditlogDetailType(ReturnAuditlogDetailType value)
        {
            // ToReturnAuditlogDetailType uses the caller's default for empty text.
            return value.ToString().FirstCharToLower();
        }

        /// <summary>Convert <see cref="AuditlogEntrySeverity"/> to string.</summary>
        internal static String FromAuditlogEntrySeverity(AuditlogEntrySeverity value)
        {
            // Read back by ToAuditlogEntrySeverity, which rejects empty text.
            return value.ToString().FirstCharToLower();
        }

        /// <summary>Convert <see cref="AuditlogEntryLevel"/> to string.</summary>
        internal static String FromAuditlogEntryLevel(AuditlogEntryLevel value)
        {
            // Read back by ToAuditlogEntryLevel, which rejects empty text.
            return value.ToString().FirstCharToLower();
        }

        /// <summary>Convert <see cref="ReplicationAction"/> to string.</summary>
        internal static String FromReplicationAction(ReplicationAction value)
        {
            // Read back by ToReplicationAction, which rejects empty text.
            return value.ToString().FirstCharToLower();
        }

        /// <summary>Convert <see cref="RecordDataRowType"/> to string.</summary>
        internal static String FromRecordDataRowType(RecordDataRowType value)
        {
            // Read back by ToRecordDataRowType, which rejects empty text.
            return value.ToString().FirstCharToLower();
        }

        /// <summary>Convert <see cref="VerticalAlign"/> to string.</summary>
        internal static String FromVerticalAlign(VerticalAlign value)
        {
            return value.ToString().FirstCharToLower();
        }

        /// <summary>Convert <see cref="ResponseState"/> to string.</summary>
        internal static String FromResponseState(ResponseState value)
        {
            // Only Success maps to "SUCCESS"; every other value becomes "FAIL", which
            // ToResponseState reads as Failure.
            if (value == ResponseState.Success) return "SUCCESS";
			else return "FAIL";
		}

        /// <summary>Convert <see cref="QuerySelectResultType"/> to string.</summary>
        /// <param name="value">QuerySelectResultType value</param>
        /// <param name="dataSetName">name of data set</param>
        internal static String FromQuerySelectResultType(QuerySelectResultType value, String dataSetName)
        {
            // Table writes "DATASET" and SchemedTable writes the caller's dataSetName. Other
            // members are upper-cased names, so Records gives "RECORDS" and RecordIds gives
            // "RECORDIDS", the keywords ToQuerySelectResultType matches.
            if (value == QuerySelectResultType.Table ) return "DATASET";
			else if (value == QuerySelectResultType.SchemedTable ) 
			{
				// dataSetName is needed only for SchemedTable; for the other members it is ignored
				// and may be null.
				if(String.IsNullOrEmpty(dataSetName)) throw new System.ArgumentNullException("dataSetName");
				return dataSetName;
            }
            else
            {
                return value.ToString().ToUpper();
            }
        }

        /// <summary>Convert <see cref="RelationItemSide"/> to string.</summary>
        /// <param name="value">RelationItemSide value</param>
        /// <param name="useObsoleteSyntax">Flag about using obsolete syntax.</param>
        internal static String FromRelationSide(RelationItemSide value, Boolean useObsoleteSyntax)
        {
            // Obsolete form: Left writes "L" and every other value writes "R". ToRelationSide
            // accepts only those exact upper-case letters back.
            if (useObsoleteSyntax)
            {
                if (value == RelationItemSide.Left) return "L";
                else return "R";
            }
            else
            {
                // Current form: the member name with a lowered first character, read back
                // case-insensitively.
                return value.ToString().FirstCharToLower();
            }
        }

        /// <summary>Convert <see cref="RecordDataItemProcessingOrder"/> to string.</summary>
        internal static String FromRecordDataItemProcessingOrder(RecordDataItemProcessingOrder value)
        {
            return value.ToString().FirstCharToLower();
        }

        /// <summary>Convert <see cref="RelationItemAction"/> to string.</summary>
        internal static String FromRelationAction(RelationItemAction value)
        {
            return value.ToString().FirstCharToLower();
        }

        /// <summary>Convert <see cref="RelatedRecordsAction"/> to string.</summary>
        internal static String FromRelatedRecordsAction(RelatedRecordsAction value)
        {
            return value.ToString().FirstCharToLower();
        }

        /// <summary>Convert <see cref="UnrelatedLeftRecordsAction"/> to string.</summary>
        internal static String FromUnrelatedLeftRecordsAction(UnrelatedLeftRecordsAction value)
        {
            return value.ToString().FirstCharToLower();
        }

        /// <summary>Convert <see cref="RelationRequirementLevel"/> to string.</summary>
        internal static String FromRelationRequirementLevel(RelationRequirementLevel value)
        {
            return value.ToString().FirstCharToLower();
        }

        /// <summary>Convert <see cref="InsertUpdateAction"/> to string.</summary>
        internal static String FromInsertUpdateAction(InsertUpdateAction value)
        {
            return value.ToString().FirstCharToLower();
        }

        /// <summary>Convert <see cref="CheckIntegrityAction"/> to string.</summary>
        internal static String FromCheckIntegrityAction(CheckIntegrityAction value)
        {
            return value.ToString().FirstCharToLower();
        }

        /// <summary>Convert <see cref="FolderAction"/> to string.</summary>
        internal static String FromFolderAction(FolderAction value)
        {
            return value.ToString().FirstCharToLower();
        }

        /// <summary>Convert string to <see cref="RelationItemSide"/>.</summary>
        /// <param name="s">string to be converted.</param>
        /// <param name="useObsoleteSyntax">Flag about using obsolete syntax.</param>
        internal static RelationItemSide ToRelationSide(String s, Boolean useObsoleteSyntax)
        {
            // Empty text is rejected in both syntaxes, before the flag is looked at.
            if (string.IsNullOrEmpty(s)) throw new ArgumentNullException("s", "s is null or empty.");
            if (useObsoleteSyntax)
            {
				// Obsolete input is matched case-sensitively, so "l" raises ArgumentException. The
				// current form uses Enum.Parse with ignoreCase, so "left" and "LEFT" both give
				// Left.
				if (s == "L") return RelationItemSide.Left;
                else if (s == "R") return RelationItemSide.Right;
                else throw new ArgumentException("Only 'L' or 'R' values are allowed.", "s");
            }
            else return (RelationItemSide)Enum.Parse(typeof(RelationItemSide), s, true);
        }

        /// <summary>Convert string to <see cref="RecordDataItemProcessingOrder"/>.</summary>
        /// <remarks>If <paramref name="s"/> is null or empty then throw <see cref="ArgumentNullException"/>.</remarks>
        internal static RecordDataItemProcessingOrder ToRecordDataItemProcessingOrder(String s)
        {
            // Enum.Parse with ignoreCase accepts any casing and numeric text such as "2", even for
            // undefined values. Unknown names raise ArgumentException.
            if (string.IsNullOrEmpty(s)) throw new ArgumentNullException("s", "s is null or empty.");
            return (RecordDataItemProcessingOrder)Enum.Parse(typeof(RecordDataItemProcessingOrder), s, true);
        }

        /// <summary>Convert string to <see cref="RecordDataRowScope"/>.</summary>
        internal static RecordDataRowScope ToDataRowScope(String s)
        {
            // Empty text gives None instead of throwing, so an omitted attribute is valid here.
            if (String.IsNullOrEmpty(s)) return RecordDataRowScope.None;
            else return (RecordDataRowScope)Enum.Parse(typeof(RecordDataRowScope), s, true);
        }

        /// <summary>Convert string to <see cref="PeriodDataScope"/>.</summary>
        internal static PeriodDataScope ToPeriodDataScope(String s)
        {
            // Empty text gives All.
            if (String.IsNullOrEmpty(s)) return PeriodDataScope.All;
            else return (PeriodDataScope)Enum.Parse(typeof(PeriodDataScope), s, true);
        }

        /// <summary>Convert string to <see cref="QuerySelectResultType"/>.</summary>
        internal static QuerySelectResultType ToQuerySelectResultType(String s)
        {
            // Empty input raises ArgumentNullException before the keyword switch.
            if (String.IsNullOrEmpty(s)) throw new ArgumentNullException();
            // Matching is exact and case-sensitive, and no Enum.Parse is involved. Both
            // "ADORECORDSET" and "SCHEMEDDATASET" give SchemedTable, so the text
            // FromQuerySelectResultType writes for SchemedTable reads back only when dataSetName
            // was one of these two words.
            switch (s)
            {
                case "RECORDS": return QuerySelectResultType.Records;
                case "RECORDIDS": return QuerySelectResultType.RecordIds;
                case "DATASET": return QuerySelectResultType.Table;
                case "ADORECORDSET": return QuerySelectResultType.SchemedTable;
                case "SCHEMEDDATASET": return QuerySelectResultType.SchemedTable;
                // Any other text, including lower-case forms such as "records", raises the
                // exception built by ThrowHelper.UnexpectedAttributeValue.
                default: throw ThrowHelper.UnexpectedAttributeValue(s, string.Empty, new string[] { "RECORDS", "RECORDIDS", "DATASET", "SCHEMEDDATASET" });
            }
        }

        /// <summary>Convert string to <see cref="ResponseState"/>.</summary>
        /// <param name="s">Conversion.</param>
        /// <returns>If <paramref name="s"/> is null / empty then throw <see cref="ArgumentException"/>.</returns>
        internal static ResponseState ToResponseState(String s)
        {
            // Only the exact upper-case words match. "success" raises InvalidOperationException,
            // and empty text raises ArgumentNullException naming s.
            if (String.IsNullOrEmpty(s)) throw new ArgumentNullException("s");
            if (s == "SUCCESS") return ResponseState.Success;
            else if (s == "FAIL") return ResponseState.Failure;
            else throw new InvalidOperationException();
        }

        /// <summary>Convert string to <see cref="ResponseState"/>.</summary>
        /// <param name="s">String to conversion.</param>
        /// <param name="defaultValue">Default value for <paramref name="s"/> is null / empty.</param>
        /// <returns>If <paramref name="s"/> is null / empty then return <paramref name="defaultValue"/>.</returns>
        internal static ResponseState ToResponseState(String s, ResponseState defaultValue)
        {
            // The default covers only empty input; non-empty unknown text still throws in
            // ToResponseState(String).
            if (String.IsNullOrEmpty(s)) return defaultValue;
            return ToResponseState(s);
        }

        /// <summary>Convert string to <see cref="BrowseType"/>.</summary>
        internal static BrowseType ToBrowseType(String s)
        {
            // Unlike the scope readers, this one has no default, so empty text raises
            // ArgumentNullException.
            if (String.IsNullOrEmpty(s)) throw new ArgumentNullException();
            else return (BrowseType)Enum.Parse(typeof(BrowseType), s, true);
        }

        /// <summary>Convert string to <see cref="BrowseRowType"/>.</summary>
        internal static BrowseRowType ToBrowseRowType(String s)
        {
            if (String.IsNullOrEmpty(s)) throw new ArgumentNullException();
            else return (BrowseRowType)Enum.Parse(typeof(BrowseRowType), s, true);
        }

        /// <summary>Convert string to <see cref="SortingDirection"/>.</summary>
        internal static SortingDirection ToSortingDirection(String s, SortingDirection defval)
        {
            // Only empty input falls back to defval. "ASC" or "ascending" raise via
            // ThrowHelper.InvalidStringValueForEnum.
            if (string.IsNullOrEmpty(s)) return defval;
            switch (s)
            {
                case "asc": return SortingDirection.Ascending;
                case "desc": return SortingDirection.Descending;
                default: throw ThrowHelper.InvalidStringValueForEnum<SortingDirection>(s);
            }
        }

        /// <summary>Convert string to <see cref="LogicalOperator"/>.</summary>
        internal static LogicalOperator ToLogicalOperator(String s, LogicalOperator defval)
        {
            // Empty text gives the caller's default; other text is parsed case-insensitively.
            if (String.IsNullOrEmpty(s)) return defval;
            else return (LogicalOperator)Enum.Parse(typeof(LogicalOperator), s, true);
        }

        /// <summary>Convert string to <see cref="PeriodKind"/>.</summary>
        internal static PeriodKind ToPeriodKind(String s, PeriodKind defval)
        {
            // Empty text gives the caller's default.
            if (String.IsNullOrEmpty(s)) return defval;
            else return (PeriodKind)Enum.Parse(typeof(PeriodKind), s, true);
        }

        /// <summary>Convert string to <see cref="BrowseLookupType"/>.</summary>
        internal static BrowseLookupType ToBrowseLookupType(String s)
        {
            if (String.IsNullOrEmpty(s)) throw new ArgumentNullException();
            else return (BrowseLookupType)Enum.Parse(typeof(BrowseLookupType), s, true);
        }

        /// <summary>Convert string to <see cref="PrintingFileFormat"/>.</summary>
        internal static PrintingFileFormat ToPrintingFileFormat(String s)
        {
            if (String.IsNullOrEmpty(s)) throw new ArgumentNullException();
            else return (PrintingFileFormat)Enum.Parse(typeof(PrintingFileFormat), s, true);
        }

        /// <summary>Convert string to <see cref="PrintingTarget"/>.</summary>
        internal static PrintingTarget ToPrintingTarget(String s)
        {
            if (String.IsNullOrEmpty(s)) throw new ArgumentNullException();
            else return (PrintingTarget)Enum.Parse(typeof(PrintingTarget), s, true);
        }

        /// <summary>Convert string to <see cref="ReportType"/>.</summary>
        internal static ReportType ToReportType(String s)
        {
            if (String.IsNullOrEmpty(s)) throw new ArgumentNullException();
            else return (ReportType)Enum.Parse(typeof(ReportType), s, true);
        }

        /// <summary>Convert string to <see cref="EditStyleViewMode"/>.</summary>
        internal static EditStyleViewMode ToDefaultViewMode(String s)
        {
            if (String.IsNullOrEmpty(s)) throw new ArgumentNullException();
            else return (EditStyleViewMode)Enum.Parse(typeof(EditStyleViewMode), s, true);
        }

        /// <summary>Convert string to <see cref="HorizontalAlign"/>.</summary>
        internal static HorizontalAlign ToHorizontalAlign(String s)
        {
            // Empty text gives NotSet, so alignment may be omitted.
            if (String.IsNullOrEmpty(s)) return HorizontalAlign.NotSet;
            else return (HorizontalAlign)Enum.Parse(typeof(HorizontalAlign), s, true);
        }

        /// <summary>Convert string to <see cref="VerticalAlign"/>.</summary>
        internal static VerticalAlign ToVerticalAlign(String s)
        {
            // Empty text gives NotSet, as for HorizontalAlign.
            if (String.IsNullOrEmpty(s)) return VerticalAlign.NotSet;
            else return (VerticalAlign)Enum.Parse(typeof(VerticalAlign), s, true);
        }

        /// <summary>Convert string to <see cref="RecordDataRowType"/>.</summary>
        internal static RecordDataRowType ToRecordDataRowType(String s)
        {
            if (String.IsNullOrEmpty(s)) throw new ArgumentNullException();
            else return (RecordDataRowType)Enum.Parse(typeof(RecordDataRowType), s, true);
        }

        /// <summary>Convert string to <see cref="RelationItemAction"/>.</summary>
        internal static RelationItemAction ToRelationAction(String s)
        {
			// Empty text gives Synchronize, not a None-like member.
			if (String.IsNullOrEmpty(s)) return RelationItemAction.Synchronize;
            else return (RelationItemAction)Enum.Parse(typeof(RelationItemAction), s, true);
        }

        /// <summary>Convert string to <see cref="RelatedRecordsAction"/>.</summary>
        internal static RelatedRecordsAction ToRelatedRecordsAction(String s)
        {
            // Empty text gives None.
            if (String.IsNullOrEmpty(s)) return RelatedRecordsAction.None;
            else return (RelatedRecordsAction)Enum.Parse(typeof(RelatedRecordsAction), s, true);
        }

        /// <summary>Convert string to <see cref="UnrelatedLeftRecordsAction"/>.</summary>
        internal static UnrelatedLeftRecordsAction ToUnrelatedLeftRecordsAction(String s)
        {
            if (String.IsNullOrEmpty(s)) return UnrelatedLeftRecordsAction.None;
            else return (UnrelatedLeftRecordsAction)Enum.Parse(typeof(UnrelatedLeftRecordsAction), s, true);
        }

        /// <summary>Convert string to <see cref="RelationRequirementLevel"/>.</summary>
        internal static RelationRequirementLevel ToRelationRequirementLevel(String s)
        {
            // Empty text gives None.
            if (String.IsNullOrEmpty(s)) return RelationRequirementLevel.None;
            else return (RelationRequirementLevel)Enum.Parse(typeof(RelationRequirementLevel), s, true);
        }

        /// <summary>Convert string to <see cref="AuditlogEntrySeverity"/>.</summary>
        internal static AuditlogEntrySeverity ToAuditlogEntrySeverity(String s)
        {
            if (String.IsNullOrEmpty(s)) throw new ArgumentNullException();
            else return (AuditlogEntrySeverity)Enum.Parse(typeof(AuditlogEntrySeverity), s, true);
        }

        /// <summary>Convert string to <see cref="RecordProcessingMessageType"/>.</summary>
        internal static RecordProcessingMessageType ToRecordProcessingMessageType(String s)
        {
            if (String.IsNullOrEmpty(s)) throw new ArgumentNullException();
            else return (RecordProcessingMessageType)Enum.Parse(typeof(RecordProcessingMessageType), s, true);
        }

        /// <summary>Convert string to <see cref="AuditlogState"/>.</summary>
        internal static AuditlogState ToAuditlogState(String s)
        {
            if (String.IsNullOrEmpty(s)) throw new ArgumentNullException();
            else return (AuditlogState)Enum.Parse(typeof(AuditlogState), s, true);
        }

        /// <summary>Convert string to <see cref="ReplicationAction"/>.</summary>
        internal static ReplicationAction ToReplicationAction(String s)
        {
            if (String.IsNullOrEmpty(s)) throw new ArgumentNullException();
            else return (ReplicationAction)Enum.Parse(typeof(ReplicationAction), s, true);
        }

        /// <summary>Convert string to <see cref="ReturnAuditlogDetailType"/>.</summary>
        internal static ReturnAuditlogDetailType ToReturnAuditlogDetailType(String s, ReturnAuditlogDetailType defVal)
        {
            // Empty text gives the caller's defVal.
            if (String.IsNullOrEmpty(s)) return defVal;
            else return (ReturnAuditlogDetailType)Enum.Parse(typeof(ReturnAuditlogDetailType), s, true);
        }

        /// <summary>Convert string to <see cref="ErrorLevel"/>.</summary>
        internal static ErrorLevel ToErrorLevel(String s)
        {
            // Empty text gives System.
            if (String.IsNullOrEmpty(s)) return ErrorLevel.System;
            else return (ErrorLevel)Enum.Parse(typeof(ErrorLevel), s, true);
        }

        /// <summary>Convert string to <see cref="AuditlogEntryLevel"/>.</summary>
        internal static AuditlogEntryLevel ToAuditlogEntryLevel(String s)
        {
            if (String.IsNullOrEmpty(s)) throw new ArgumentNullException();
            else return (AuditlogEntryLevel)Enum.Parse(typeof(AuditlogEntryLevel), s, true);
        }

        /// <summary>Convert string to <see cref="FolderAction"/>.</summary>
        internal static FolderAction ToFolderAction(String s)
        {
            if (String.IsNullOrEmpty(s)) return FolderAction.None;
            else return (FolderAction)Enum.Parse(typeof(FolderAction), s, true);
        }

        /// <summary>Convert string to <see cref="InsertUpdateAction"/>.</summary>
        internal static InsertUpdateAction ToInsertUpdateAction(String s)
        {
            // Empty text gives InsertUpdate.
            if (String.IsNullOrEmpty(s)) return InsertUpdateAction.InsertUpdate;
            else return (InsertUpdateAction)Enum.Parse(typeof(InsertUpdateAction), s, true);
        }

        /// <summary>Convert string to <see cref="CheckIntegrityAction"/>.</summary>
        internal static CheckIntegrityAction ToCheckIntegrityAction(String s)
        {
            // Empty text gives None.
            if (String.IsNullOrEmpty(s)) return CheckIntegrityAction.None;
            else return (CheckIntegrityAction)Enum.Parse(typeof(CheckIntegrityAction), s, true);
        }

        /// <summary>Convert string to <see cref="FilterConditionType"/>.</summary>
        internal static FilterConditionType ToFilterConditionType(String s)
        {
            if (String.IsNullOrEmpty(s)) throw new ArgumentNullException();
            else return (FilterConditionType)Enum.Parse(typeof(FilterConditionType), s, true);
        }

        /// <summary>Convert string to <see cref="RecordDataItemType"/>.</summary>
        internal static RecordDataItemType ToRecordDataItemType(String s)
        {
            if (String.IsNullOrEmpty(s)) throw new ArgumentNullException();
            else return (RecordDataItemType)Enum.Parse(typeof(RecordDataItemType), s, true);
        }

        /// <summary>Convert string to <see cref="CompareOperator"/>.</summary>
        internal static CompareOperator ToCompareOperator(String s)
        {
            if (String.IsNullOrEmpty(s)) throw new ArgumentNullException();
            else return (CompareOperator)Enum.Parse(typeof(CompareOperator), s, true);
        }

        /// <summary>Convert string to <see cref="ExpressionConditionLanguage"/>.</summary>
        internal static ExpressionConditionLanguage ToExpressionConditionLanguage(String s)
        {
            // Empty text gives MsSql.
            if (String.IsNullOrEmpty(s)) return ExpressionConditionLanguage.MsSql;
            else return (ExpressionConditionLanguage)Enum.Parse(typeof(ExpressionConditionLanguage), s, true);
        }

        /// <summary>Convert string to <see cref="LikeOperator"/>.</summary>
        internal static LikeOperator ToLikeOperator(String s)
        {
            if (String.IsNullOrEmpty(s)) throw new ArgumentNullException();
            else return (LikeOperator)Enum.Parse(typeof(LikeOperator), s, true);
        }

        /// <summary>Convert string to <see cref="RequiredFieldOperator"/>.</summary>
        internal static RequiredFieldOperator ToRequiredFieldOperator(String s)
        {
            if (String.IsNullOrEmpty(s)) throw new ArgumentNullException();
            else return (RequiredFieldOperator)Enum.Parse(typeof(RequiredFieldOperator), s, true);
        }

        /// <summary>Convert string to <see cref="RangeOperator"/>.</summary>
        internal static RangeOperator ToRangeOperator(String s)
        {
            if (String.IsNullOrEmpty(s)) throw new ArgumentNullException();
            else return (RangeOperator)Enum.Parse(typeof(RangeOperator), s, true);
        }

        /// <summary>Convert <see cref="SlaveDataRowAction"/> to string.</summary>
        internal static String FromSlaveActionType(SlaveDataRowAction value)
        {
            return value.ToString().FirstCharToLower();
        }

        /// <summary>Convert string to <see cref="SlaveDataRowAction"/>.</summary>
        private static SlaveDataRowAction _ToSlaveActionType(String s)
        {
            // Reached only from ToSlaveActionType(XmlReader) with a non-empty action, so this
            // empty check never fires on that path.
            if (String.IsNullOrEmpty(s)) throw new ArgumentNullException();
            else return (SlaveDataRowAction)Enum.Parse(typeof(SlaveDataRowAction), s, true);
        }

        /// <summary>Convert string to <see cref="SlaveDataRowAction"/>.</summary>
        internal static SlaveDataRowAction ToSlaveActionType(XmlReader reader)
        {
            // XmlReader.GetAttribute reads from the node the reader is on, so the reader must be
            // on the element being read. A non-empty action attribute wins over the
            // ROWSADD/ROWSUPDATE flags.
            string action = reader.GetAttribute("action");
            if (!String.IsNullOrEmpty(action))
            {
                return _ToSlaveActionType(action);
            }
            // The value is lower-cased before the comparison, so "YES" and "Yes" count. Any other
            // value leaves the flag false.
            bool addRows = (Strings.NullString(reader.GetAttribute("ROWSADD")).ToLower() == "yes");
            // ROWSADD is tested before ROWSUPDATE, so an element with both set to yes gives
            // Insert.
            if (addRows) return SlaveDataRowAction.Insert;
            bool updateRows = (Strings.NullString(reader.GetAttribute("ROWSUPDATE")).ToLower() == "yes");
            if (updateRows) return SlaveDataRowAction.Update;
            // With no action attribute and neither flag set to yes, the result is Replace.
            return SlaveDataRowAction.Replace;
        }

        /// <summary>
        /// Convert string to <see cref="LocalizedTextInfoList"/>.
        /// </summary>
        /// <param name="localizedTexts">A text to be deserialized.</param>
        /// <returns></returns>
        internal static LocalizedTextInfoList ToLocalizedTexts(String localizedTexts)
        {
			LocalizedTextInfoList info;
			// Text counts as JSON when it is non-blank and contains the quoted names "LangId" and
			// "Text", in any case. Everything else, including null and blank text, goes to the
			// Base64 binary path.
			if (!string.IsNullOrWhiteSpace(localizedTexts) 
				&& localizedTexts.IndexOf("\"LangId\"", StringComparison.OrdinalIgnoreCase) > -1
				&& localizedTexts.IndexOf("\"Text\"", StringComparison.OrdinalIgnoreCase) > -1)
			{
				// JSON written by ToString(object) takes this branch when its members are named
				// LangId and Text.
				var locArray = SerializationHelper.JsonDataContractDeserialize<LocalizedTextItemInfo[]>(localizedTexts, new Type[] { typeof(LocalizedTextItemInfo) });
				if (locArray is null)
				{
					// Text in this branch is never blank, so the replacement item always carries
					// "No localized value found", under the id "cs".
					info = new LocalizedTextInfoList { new LocalizedTextItemInfo("cs", string.IsNullOrWhiteSpace(localizedTexts) ? string.Empty : "No localized value found") };
				}
				else
					info = new LocalizedTextInfoList(locArray);
			}
			else
			{
				// Anything that failed the JSON test is treated as a Base64-encoded
				// binary-serialized list, including null or blank input.
				info = SerializationHelper.BinaryDeserializeFromBase64<LocalizedTextInfoList>(localizedTexts);
				if (info is null)
				{
					// A null result gives one item with id "cs": its text is empty when the input
					// was blank, otherwise "No localized value found". The method therefore never
					// returns null from either branch.
					info = new LocalizedTextInfoList { new LocalizedTextItemInfo("cs", string.IsNullOrWhiteSpace(localizedTexts) ? string.Empty : "No localized value found") };
				}
			}

			return info;
        }
    }

    /// <summary>Class for providing of one Internal culture information.</summary>
    public class InternalCultureInfo
    {
        /// <summary>
        /// Static readonly, so the culture is built once, on first use of the type, and shared by
        /// every conversion.
        /// </summary>
        private static readonly InternalCultureInfo _Instance = new InternalCultureInfo();

        private CultureInfo _Current;
        /// <summary>Expose singleton instance .</summary>
        public static CultureInfo Current
        {
            // Callers get the shared instance itself, so any change they make to it alters every
            // later conversion.
            get { return _Instance._Current; }
        }

        private InternalCultureInfo()
        {
            // An empty name gives an invariant-based culture that, unlike
            // CultureInfo.InvariantCulture, is writable, which lets the assignments below succeed.
            _Current = new CultureInfo("");
			_Current.DateTimeFormat.DateSeparator = "-";
			_Current.DateTimeFormat.TimeSeparator = ":";
			_Current.DateTimeFormat.FirstDayOfWeek = DayOfWeek.Monday;
			// Used by the "F" format specifier.
			_Current.DateTimeFormat.FullDateTimePattern = "yyyy-MM-dd HH:mm:ss";
			_Current.DateTimeFormat.LongDatePattern = "yyyy-MM-dd";
			_Current.DateTimeFormat.LongTimePattern = "HH:mm:ss";
			_Current.DateTimeFormat.MonthDayPattern = "dd-MM";
			// ShortDatePattern and LongTimePattern combine into the "G" pattern, so DateTime text
			// written through Convert.ToString is yyyy-MM-dd HH:mm:ss, and DateTime.Parse with
			// this culture reads it back.
			_Current.DateTimeFormat.ShortDatePattern = "yyyy-MM-dd";
			_Current.NumberFormat.CurrencyDecimalDigits = 2;
			_Current.NumberFormat.CurrencyDecimalSeparator = ".";
			_Current.NumberFormat.CurrencyGroupSeparator = "";
			_Current.NumberFormat.CurrencySymbol = "";
			// Currency negative pattern 5 is -n$ and positive pattern 1 is n$. With an empty
			// symbol and two digits, -3.5 formatted as currency becomes "-3.50".
			_Current.NumberFormat.CurrencyNegativePattern = 5;
			_Current.NumberFormat.CurrencyPositivePattern = 1;
			_Current.NumberFormat.NegativeSign = "-";
			// With two decimals, "." as the separator, no grouping and negative pattern 1 (-n),
			// -1234.567 formatted with "N" becomes "-1234.57".
			_Current.NumberFormat.NumberDecimalDigits = 2;
			_Current.NumberFormat.NumberDecimalSeparator = ".";
			_Current.NumberFormat.NumberGroupSeparator = "";
			_Current.NumberFormat.NumberNegativePattern = 1;
			// With two decimals and patterns n% and -n%, 0.125 formatted with "P" becomes
			// "12.50%".
			_Current.NumberFormat.PercentDecimalDigits = 2;
			_Current.NumberFormat.PercentDecimalSeparator = ".";
			_Current.NumberFormat.PercentGroupSeparator = "";
			_Current.NumberFormat.PercentNegativePattern = 1;
			_Current.NumberFormat.PercentPositivePattern = 1;
			_Current.NumberFormat.PositiveSign = "";
        }
    }
}
