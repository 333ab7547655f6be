namespace Velmetia.WS.ServiceGate
{
	/// <summary>Level of an auditlog entry.</summary>
	public enum AuditlogEntryLevel
	{
		Record,
		Attribute,
		Relation,
		Message
	}

	/// <summary>Severity of an auditlog entry.</summary>
	public enum AuditlogEntrySeverity
	{
		Information,
		Warning,
		Error
	}

	/// <summary>State of an auditlog.</summary>
	public enum AuditlogState
	{
		Success,
		Warning,
		Error
	}

	/// <summary>Lookup type of a browse.</summary>
	public enum BrowseLookupType
	{
		IdDefined,
		NameDefined
	}

	/// <summary>Type of a browse row.</summary>
	public enum BrowseRowType
	{
		DataRow,
		GroupRow
	}

	/// <summary>Type of a browse.</summary>
	public enum BrowseType
	{
		Standard,
		Custom
	}

	/// <summary>Integrity check performed with a record action.</summary>
	public enum CheckIntegrityAction
	{
		None,
		Check,
		CheckAndRepair
	}

	/// <summary>How a datastore column is mapped in XML; the default (0) means not determined yet.</summary>
	public enum ColumnMappingType
	{
		Element = 1,
		Attribute = 2
	}

	/// <summary>Comparison operator of a compare condition.</summary>
	public enum CompareOperator
	{
		Equal,
		NotEqual,
		Less,
		LessOrEqual,
		Greater,
		GreaterOrEqual
	}

	/// <summary>Default view mode of an edit style.</summary>
	public enum EditStyleViewMode
	{
		Text,
		Image,
		TextAndImage
	}

	/// <summary>Level of a request processing error.</summary>
	public enum ErrorLevel
	{
		None,
		System,
		Application,
		User
	}

	/// <summary>Language of an expression condition.</summary>
	public enum ExpressionConditionLanguage
	{
		MsSql,
		Oracle
	}

	/// <summary>Type of a filter condition.</summary>
	public enum FilterConditionType
	{
		Compare,
		Range,
		Like,
		RequiredField,
		Expression
	}

	/// <summary>Type of a filter date and time value.</summary>
	public enum FilterDateTimeType
	{
		DateTime,
		Date,
		Time
	}

	/// <summary>Action on the folder of a record.</summary>
	public enum FolderAction
	{
		None,
		Move,
		Copy
	}

	/// <summary>Horizontal alignment.</summary>
	public enum HorizontalAlign
	{
		NotSet,
		Left,
		Center,
		Right,
		Justify
	}

	/// <summary>Vertical alignment.</summary>
	public enum VerticalAlign
	{
		NotSet,
		Top,
		Middle,
		Bottom
	}

	/// <summary>Action of an insert/update request.</summary>
	public enum InsertUpdateAction
	{
		InsertUpdate,
		Insert,
		Update
	}

	/// <summary>Operator of a like condition.</summary>
	public enum LikeOperator
	{
		Like,
		NotLike,
		StartsWith,
		EndsWith,
		Contains
	}

	/// <summary>Logical operator joining filter items.</summary>
	public enum LogicalOperator
	{
		And,
		Or
	}

	/// <summary>Scope of period data.</summary>
	public enum PeriodDataScope
	{
		All,
		Selected
	}

	/// <summary>Kind of a period.</summary>
	public enum PeriodKind
	{
		None,
		Calendar,
		Accounting,
		Custom
	}

	/// <summary>File format of a print output.</summary>
	public enum PrintingFileFormat
	{
		Pdf,
		Rtf,
		Xls,
		Xlsx,
		Docx,
		Html,
		Txt
	}

	/// <summary>Target of a print output.</summary>
	public enum PrintingTarget
	{
		File,
		Printer
	}

	/// <summary>Result type of a query select.</summary>
	public enum QuerySelectResultType
	{
		Records,
		RecordIds,
		Table,
		SchemedTable
	}

	/// <summary>Operator of a range condition.</summary>
	public enum RangeOperator
	{
		Between,
		NotBetween
	}

	/// <summary>Processing order of a record data item.</summary>
	public enum RecordDataItemProcessingOrder
	{
		Before,
		After
	}

	/// <summary>Type of a record data item.</summary>
	public enum RecordDataItemType
	{
		Attribute,
		Relation,
		BatchProcessing,
		DefinedChange,
		DefinedPrinting
	}

	/// <summary>Scope of record data rows.</summary>
	public enum RecordDataRowScope
	{
		None,
		Master,
		Slaves,
		All
	}

	/// <summary>Type of a record data row.</summary>
	public enum RecordDataRowType
	{
		Master,
		Slave
	}

	/// <summary>Type of a record entity.</summary>
	public enum RecordEntityType
	{
		Relation,
		Slaves,
		Categories,
		BatchProcessing,
		DefinedChange,
		DefinedPrinting,
		Attribute
	}

	/// <summary>Severity of a record processing message.</summary>
	public enum RecordProcessingMessageType
	{
		Information,
		Warning,
		Error
	}

	/// <summary>Action on related records.</summary>
	public enum RelatedRecordsAction
	{
		None,
		Delete,
		Unrelate
	}

	/// <summary>Action of a relation item.</summary>
	public enum RelationItemAction
	{
		None,
		Synchronize,
		Add,
		Remove,
		Replace
	}

	/// <summary>Side of a relation item.</summary>
	public enum RelationItemSide
	{
		Left,
		Right,
		ABorder,
		BBorder,
		AAndBBordersInOneRecord
	}

	/// <summary>Requirement level of a relation.</summary>
	public enum RelationRequirementLevel
	{
		None,
		Optional,
		Required
	}

	/// <summary>Replication action.</summary>
	public enum ReplicationAction
	{
		InsertUpdate,
		Delete,
		Merge
	}

	/// <summary>Type of a report.</summary>
	public enum ReportType
	{
		Standard,
		Custom
	}

	/// <summary>Operator of a required field condition.</summary>
	public enum RequiredFieldOperator
	{
		NotNull,
		IsNull
	}

	/// <summary>State of a response.</summary>
	public enum ResponseState
	{
		Success,
		Failure
	}

	/// <summary>Auditlog detail returned by a function.</summary>
	public enum ReturnAuditlogDetailType
	{
		None,
		Error,
		Warning,
		All
	}

	/// <summary>Action on slave data rows.</summary>
	public enum SlaveDataRowAction
	{
		None,
		Insert,
		Update,
		Replace,
		Synchronize
	}

	/// <summary>Sorting direction.</summary>
	public enum SortingDirection
	{
		Ascending,
		Descending
	}

	/// <summary>Type of an output transform result.</summary>
	public enum TransformResultType
	{
		Xml,
		Html,
		Text,
		Binary
	}

	/// <summary>Action on unrelated left records.</summary>
	public enum UnrelatedLeftRecordsAction
	{
		None,
		Delete
	}

	/// <summary>Type of a user data value.</summary>
	public enum UserDataValueType
	{
		XmlFragmentData,
		BinaryData
	}

	/// <summary>Reason of an input transform event.</summary>
	public enum InputTransformEventReason
	{
		NonXmlInput,
		SystemMessage,
		NonSystemRootElement
	}

	/// <summary>Presets of key data items.</summary>
	public enum KeyDataItemPresets
	{
		RecordName,
		RecordReference
	}

	/// <summary>Presets of slave key data items.</summary>
	public enum SlaveKeyDataItemPresets
	{
		SlaveOrdinalNumber
	}

	/// <summary>Parts of the HTTP context passed on with a request.</summary>
	[System.Flags]
	public enum HttpContextInfoKind
	{
		None = 0,
		HttpRequest = 1,
		TraceIdentifier = 2,
		CorrelationId = 4,
		All = HttpRequest | TraceIdentifier | CorrelationId
	}
}
