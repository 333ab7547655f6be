namespace Velmetia.WS.ServiceGate
{
	using System;
	using System.Xml;

	/// <summary>
	/// Identification of data value in data records.
	/// </summary>
	public abstract class RecordDataItemIdentification
	{

		/// <summary>
		/// Type of this identification.
		/// </summary>
		public abstract RecordDataItemType ItemType { get; }

		internal abstract void Write(XmlWriter writer);

	}

	/// <summary>
	/// Identification of relation between two classes.
	/// It can be relation instance in <see cref="RelationItemSide.ABorder"/> or <see cref="RelationItemSide.BBorder"/> side
	/// or static relation in <see cref="RelationItemSide.AAndBBordersInOneRecord"/> side.
	/// </summary>
	public sealed class RelationIdentification : RecordDataItemIdentification
	{

		internal const string ClassElementName = "relation";

		/// <summary>
		/// Referenced record row type.
		/// </summary>
		private RecordDataRowType _StaticRelationRowType;
		public RecordDataRowType StaticRelationRowType { get { return _StaticRelationRowType; } set { _StaticRelationRowType = value; } }

		/// <summary>
		/// Related to class identifier.
		/// </summary>
		/// <remarks>
		/// Meaningful only for <see cref="RelationItemSide.AAndBBordersInOneRecord"/> side.
		/// </remarks>
		private int _StaticRelationClassId;
		public int StaticRelationClassId { get { return _StaticRelationClassId; } set { _StaticRelationClassId = value; } }

		/// <summary>
		/// Static relation name.
		/// </summary>
		/// <remarks>
		/// Meaningful only for <see cref="RelationItemSide.AAndBBordersInOneRecord"/> side.
		/// </remarks>
		private string _StaticRelationName;
		public string StaticRelationName { get { return _StaticRelationName; } set { _StaticRelationName = value; } }

		/// <summary>
		/// ID of relation instance.
		/// Must be not null for <see cref="RelationItemSide.ABorder"/> or <see cref="RelationItemSide.BBorder"/> side.
		/// </summary>
		private int _RelationId;
		public int RelationId { get { return _RelationId; } set { _RelationId = value; } }

		/// <summary>
		/// Identifies element of the relation.
		/// </summary>
		/// <remarks>
		/// Must be used only for <see cref="RelationItemSide.ABorder"/> or <see cref="RelationItemSide.BBorder"/> side.
		/// </remarks>
		private RelationItemSide _RelationSide;
		public RelationItemSide RelationSide { get { return _RelationSide; } set { _RelationSide = value; } }

		public override RecordDataItemType ItemType
		{
			get { return RecordDataItemType.Relation; }
		}

		/// <summary>
		/// New instance of relation instance.
		/// </summary>
		public RelationIdentification()
		{
		}

		/// <summary>
		/// New instance of relation instance identification. ID of relation and the side.
		/// </summary>
		public RelationIdentification(int relationId, RelationItemSide relationSide)
		{
			this.RelationId = relationId;
			this.RelationSide = relationSide;
		}

		/// <summary>
		/// New instance of static relation belonging to class.
		/// </summary>
		public RelationIdentification(int staticRelationClassId, string staticRelationName,
			RecordDataRowType staticRelationNameRowType)
		{
			this.StaticRelationClassId = staticRelationClassId;
			this.StaticRelationName = staticRelationName;
			this.StaticRelationRowType = staticRelationNameRowType;
		}

		/// <summary>
		/// Reads one "relation" element; the reader is left past it.
		/// </summary>
		internal RelationIdentification(XmlReader reader)
		{
			XmlReadingSupport.CheckElement(reader, ClassElementName);

			// A missing or zero "id" means a static relation, identified by class, name and row
			// type instead.
			this.RelationId = XmlGateConvert.ToInt32(reader.GetAttribute("id"), 0);

			if (this.RelationId == 0)
			{
				this.StaticRelationClassId = XmlGateConvert.ToInt32(reader.GetAttribute("staticRelationClassId"), 0);
				this.StaticRelationName = reader.GetAttribute("staticRelationName");
				this.StaticRelationRowType = XmlGateConvert.ToRecordDataRowType(reader.GetAttribute("staticRelationRowType"));
			}

			string strRelationSide = reader.GetAttribute("side");
			// The side is read in both forms, matching Write, which always emits it.
			this.RelationSide = XmlGateConvert.ToRelationSide(strRelationSide, false);

			XmlReadingSupport.SkipCurrentElement(reader);
		}

		internal override void Write(XmlWriter writer)
		{
			writer.WriteStartElement(ClassElementName);
			// Only a positive id is written; zero or negative falls to the static form, so a
			// negative id does not survive a write and read.
			if (this.RelationId > 0)
			{
				writer.WriteAttributeString("id", XmlGateConvert.ToString(this.RelationId));
			}
			else
			{
				writer.WriteAttributeString("staticRelationClassId", XmlGateConvert.ToString(this.StaticRelationClassId));
				// A null StaticRelationName goes through the converter rather than straight to the
				// writer.
				writer.WriteAttributeString("staticRelationName", XmlGateConvert.ToString(this.StaticRelationName));
				writer.WriteAttributeString("staticRelationRowType", XmlGateConvert.ToString(this.StaticRelationRowType));
			}
			writer.WriteAttributeString("side", XmlGateConvert.FromRelationSide(this.RelationSide, false));
			writer.WriteEndElement();
		}

	}

	/// <summary>
	/// Identification of attribute.
	/// </summary>
	public sealed class AttributeIdentification : RecordDataItemIdentification
	{
		internal const string ClassElementName = "attribute";

		/// <summary>
		/// ID of the class.
		/// </summary>
		private int _ClassId;
		public int ClassId { get { return _ClassId; } set { _ClassId = value; } }

		/// <summary>
		/// Name of the attribute.
		/// </summary>
		private string _Name;
		public string Name { get { return _Name; } set { _Name = value; } }

		/// <summary>
		/// Which row of the record should be updated?
		/// </summary>
		private RecordDataRowType _RowType;
		public RecordDataRowType RowType { get { return _RowType; } set { _RowType = value; } }

		public override RecordDataItemType ItemType
		{
			get { return RecordDataItemType.Attribute; }
		}

		/// <summary>
		/// New instance of <see cref="AttributeIdentification"/>.
		/// </summary>
		public AttributeIdentification(int classId, string name, RecordDataRowType rowType)
		{
			this.ClassId = classId;
			this.Name = name;
			this.RowType = rowType;
		}

		/// <summary>
		/// Nova instance <see cref="AttributeIdentification"/> reprezentujicich atribut.
		/// RowType defaultne je <see cref="RecordDataRowType.Master"/>
		/// </summary>
		public AttributeIdentification(int classId, string name)
			: this(classId, name, RecordDataRowType.Master)
		{
		}

		/// <summary>
		/// Nova instance <see cref="AttributeIdentification"/> reprezentujicich atribut.
		/// </summary>
		public AttributeIdentification()
		{
		}

		internal AttributeIdentification(XmlReader reader)
		{
			XmlReadingSupport.CheckElement(reader, ClassElementName);

			// Unlike the relation reader, no default is passed here for classId.
			this.ClassId = XmlGateConvert.ToInt32(reader.GetAttribute("classId"));
			this.Name = reader.GetAttribute("name");
			this.RowType = XmlGateConvert.ToRecordDataRowType(reader.GetAttribute("rowType"));

			XmlReadingSupport.SkipCurrentElement(reader);
		}

		internal override void Write(XmlWriter writer)
		{
			writer.WriteStartElement(ClassElementName);
			writer.WriteAttributeString("classId", XmlGateConvert.ToString(this.ClassId));
			// Name is written as is; with a null name the writer emits no attribute value.
			writer.WriteAttributeString("name", this.Name);
			writer.WriteAttributeString("rowType", XmlGateConvert.ToString(this.RowType));
			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// Identification record.
	/// </summary>
	public sealed class RecordIdentifierSettings
	{
		private KeyDataItemList? _KeyDataItems;

		public KeyDataItemList? KeyDataItems { get { return _KeyDataItems; } set { _KeyDataItems = value; } }

		/// <summary>
		/// Identification gunid. Not need to use it any more.
		/// </summary>
		[Obsolete("No need to use it any more.", true)]
		public bool IgnoreGunid { get { return _IgnoreGunid; } set { _IgnoreGunid = value; } }
		private bool _IgnoreGunid;


		/// <summary>
		/// Metoda vytvori nove <see cref="RecordIdentifierSettings"/> s vychozimi nastavenimi.
		/// </summary>
		internal static RecordIdentifierSettings CreateDefaultSettings()
		{
			RecordIdentifierSettings settings = new RecordIdentifierSettings();
			settings.KeyDataItems = null;
			return settings;
		}

		internal void Write(XmlWriter writer)
		{
			// With no key items nothing is written, which is the default state from
			// CreateDefaultSettings.
			if (this.KeyDataItems != null)
					this.KeyDataItems.Write(writer);
		}
	}
}
