using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Velmetia.WS.ServiceGate
{
    #region public sealed class RelationItem : RecordDataItem, IRecordEntity

    /// <summary>
    /// Represents a set of related records
    /// or one or more unrelated records for one relation of the master data row.
    /// </summary>
    public sealed class RelationItem : RecordDataItem, IRecordEntity
    {
        internal const string ClassElementName = "RELATION";

        /// <summary>
        /// Initializes a new instance of the <see cref="RelationItem"/> class.
        /// </summary>
        /// <param name="relationSide">The relation side.</param>
        /// <param name="relationId">The relation id.</param>
        /// <param name="triggerEvents">Trigger events after replace data</param>
        public RelationItem(RelationItemSide relationSide, int relationId, 
            bool triggerEvents)
        {
            Side = relationSide;
            RelationId = relationId;
            TriggerEvents = triggerEvents;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="RelationItem"/> class.
        /// </summary>
        /// <param name="relationSide">The relation side.</param>
        /// <param name="relationId">The relation id.</param>
        public RelationItem(RelationItemSide relationSide, int relationId)
            : this(relationSide, relationId, false)
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="RelationItem"/> class.
        /// </summary>
        /// <param name="staticRelationName">Name of the static relation.</param>
        public RelationItem(string staticRelationName)
            : this(staticRelationName, false)
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="RelationItem"/> class.
        /// </summary>
        /// <param name="staticRelationName">Name of the static relation.</param>
        /// <param name="triggerEvents">Trigger events after replace data</param>
        public RelationItem(string staticRelationName, bool triggerEvents)
        {
            // A named relation keeps RelationId 0, so Write omits RELID and the relation is
            // identified by RELNAME alone.
            Side = RelationItemSide.Left;
            StaticRelationName = staticRelationName;
            TriggerEvents = triggerEvents;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="RelationItem"/> class.
        /// </summary>
        /// <param name="id">Relation Id with Side.</param>
        /// <param name="triggerEvents">Trigger events after replace data</param>
        public RelationItem(RelationItemId id, bool triggerEvents)
        {
            Id = id;
            TriggerEvents = triggerEvents;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="RelationItem"/> class.
        /// </summary>
        /// <param name="id">Relation Id with Side.</param>
        public RelationItem(RelationItemId id)
            : this(id, false)
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="RelationItem"/> class.
        /// </summary>
        public RelationItem() { }

        /// <summary>
        /// The reader must be positioned on a RELATION element; CheckElement verifies this before
        /// any attribute is read.
        /// </summary>
        internal RelationItem(System.Xml.XmlReader reader)
        {
            XmlReadingSupport.CheckElement(reader, ClassElementName);

            // int.Parse throws FormatException or OverflowException for non-numeric or
            // out-of-range text. A missing or empty attribute leaves RelationId at 0.
            string s = reader.GetAttribute("RELID");
            if (!string.IsNullOrEmpty(s))
                RelationId = int.Parse(s);

            s = reader.GetAttribute("RELNAME");
            if (!string.IsNullOrEmpty(s))
                StaticRelationName = s;

            s = reader.GetAttribute("ORIENTATION");
            if (!string.IsNullOrEmpty(s))
                Side = XmlGateConvert.ToRelationSide(s, true);

            s = reader.GetAttribute("TRANSFORMATION");
            if (!string.IsNullOrEmpty(s))
                TransformationId = s;

            // The four action attributes are converted even when they are absent, in which case
            // GetAttribute passes null. For a missing attribute the result comes from the
            // converters, not from the field defaults.
            s = reader.GetAttribute("action");
            Action = XmlGateConvert.ToRelationAction(s);

            s = reader.GetAttribute("relatedAction");
            RelatedAction = XmlGateConvert.ToRelatedRecordsAction(s);

            s = reader.GetAttribute("unrelatedAction");
            UnrelatedAction = XmlGateConvert.ToUnrelatedLeftRecordsAction(s);

            s = reader.GetAttribute("requirementLevel");
            RequirementLevel = XmlGateConvert.ToRelationRequirementLevel(s);

            ReadTriggerEvents(reader);

            if (XmlReadingSupport.MoveToFirstChildElement(reader))
            {
                // This loops over the siblings at the first child's depth. Each branch must leave
                // the reader past its element, or the loop never ends. Unknown children are
                // skipped rather than rejected.
                int depth = reader.Depth;
                while (reader.Depth == depth)
                {
                    switch (reader.Name)
                    {
                        case "RECORD":
                            Records.Add(new DataRecord(reader));
                            break;
                        default:
                            XmlReadingSupport.SkipCurrentElement(reader);
                            break;
                    }
                }
                // This consumes the RELATION end tag so the caller's loop continues at the next
                // sibling.
                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// Gets or sets the transformation id.
        /// </summary>
        /// <value>The transformation id.</value>
        public string TransformationId
        {
            get { return _TransformationId; }
            set { _TransformationId = value; }
        }
        private string _TransformationId;


        /// <summary>
        /// Get the related records list.
        /// </summary>
        public DataRecordList Records
        {
            get { return _Records; }
            set { _Records = value; }
        }
        private DataRecordList _Records = new DataRecordList();

        /// <summary>
        /// Gets or sets the relation side.
        /// Default value is <see cref="RelationItemSide.Left"/>.
        /// </summary>
        public RelationItemSide Side
        {
            // Side and RelationId both live in the immutable _Id. Each setter builds a new
            // RelationItemId that keeps the other half, so setting them in either order gives the
            // same Id.
            get { return _Id.Side; }
            set { _Id = new RelationItemId(_Id.RelationId, value); }
        }
        /// <summary>
        /// This replaces both halves at once. Side and RelationId are read back from the value set
        /// here.
        /// </summary>
        public RelationItemId Id
        {
            get { return _Id; }
            set { _Id = value; }
        }
        private RelationItemId _Id;
        /// <summary>
        /// Gets or sets the relation id.
        /// </summary>
        public int RelationId
        {
            get { return _Id.RelationId; }
            set { _Id = new RelationItemId(value, _Id.Side); }
        }


        /// <summary>
        /// Gets or sets the action to perform with the related records.
        /// Default value is <see cref="RelatedRecordsAction.None"/>.
        /// </summary>
        public RelatedRecordsAction RelatedAction
        {
            get { return _RelatedAction; }
            set { _RelatedAction = value; }
        }
        private RelatedRecordsAction _RelatedAction = RelatedRecordsAction.None;


        /// <summary>
        /// Gets or sets the action to perform with the unrelated records of the left typ.
        /// Default value is <see cref="UnrelatedLeftRecordsAction.None"/>.
        /// </summary>
        public UnrelatedLeftRecordsAction UnrelatedAction
        {
            get { return _UnrelatedAction; }
            set { _UnrelatedAction = value; }
        }
        private UnrelatedLeftRecordsAction _UnrelatedAction = UnrelatedLeftRecordsAction.None;


        /// <summary>
        /// Gets or sets a value indicating the relationship must exist.
        /// Default value is <see cref="RelationRequirementLevel.None"/>.
        /// </summary>
        public RelationRequirementLevel RequirementLevel
        {
            get { return _RequirementLevel; }
            set { _RequirementLevel = value; }
        }
        private RelationRequirementLevel _RequirementLevel = RelationRequirementLevel.None;


        /// <summary>
        /// Gets or sets the name of the static relation. The value of this property is set only
        /// if the relation is named.
        /// </summary>
        public string StaticRelationName
        {
            get { return _StaticRelationName; }
            set { _StaticRelationName = value; }
        }
        private string _StaticRelationName;

        internal override void WriteAsXmlElement(System.Xml.XmlWriter writer)
        {
            this.Write(writer);
        }

        /// <summary>
        /// Writes the current item and all its data to the specified XML writer.
        /// </summary>
        /// <param name="writer">The XmlWriter to write to.</param>
        public void Write(System.Xml.XmlWriter writer)
        {
            // All attributes are written before Records.Write, because XmlWriter cannot add
            // attributes once child content has started. Keep new attributes above that call.
            writer.WriteStartElement(ClassElementName);
            // Only positive ids are written. A 0 id is written as no RELID at all and reads back
            // as 0.
            if (RelationId > 0)
                writer.WriteAttributeString("RELID", System.Xml.XmlConvert.ToString(RelationId));
            if (StaticRelationName != null)
                writer.WriteAttributeString("RELNAME", StaticRelationName);
            // ORIENTATION is always written, with the same flag the reader uses, so Side survives
            // a round trip even at its default.
            writer.WriteAttributeString("ORIENTATION", XmlGateConvert.FromRelationSide(Side, true));
            if (!string.IsNullOrEmpty(TransformationId))
                writer.WriteAttributeString("TRANSFORMATION", TransformationId);

            WriteTriggerEvents(writer);

            // Synchronize is the field default and, like None, is not written. An item left on its
            // default action therefore writes no action attribute.
            if (Action != RelationItemAction.None && Action != RelationItemAction.Synchronize)
                writer.WriteAttributeString("action", XmlGateConvert.FromRelationAction(Action));
            if (RelatedAction != RelatedRecordsAction.None)
                writer.WriteAttributeString("relatedAction", XmlGateConvert.FromRelatedRecordsAction(RelatedAction));
            if (UnrelatedAction != UnrelatedLeftRecordsAction.None)
                writer.WriteAttributeString("unrelatedAction", XmlGateConvert.FromUnrelatedLeftRecordsAction(UnrelatedAction));
            if (RequirementLevel != RelationRequirementLevel.None)
                writer.WriteAttributeString("requirementLevel", XmlGateConvert.FromRelationRequirementLevel(RequirementLevel));

            // Records must not be null here, although its setter accepts null.
            Records.Write(writer, null);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Returns a value indicating the type of the data item.
        /// </summary>
        public override RecordDataItemType ItemType { get { return RecordDataItemType.Relation; } }
        /// <summary>
        /// Gibt den <see cref="RecordEntityType"/> zurück, der diese Instanz kennzeichnet.
        /// </summary>
        public RecordEntityType EntityType { get { return RecordEntityType.Relation; } }

        /// <summary>
        /// Gets or sets one of the RelationItemAction enumeration values. 
        /// </summary>
        public RelationItemAction Action
        {
            get { return _Action; }
            set { _Action = value; }
        }

        private RelationItemAction _Action = RelationItemAction.Synchronize;
    }

    #endregion public sealed class RelationItem : RecordDataItem, IRecordEntity

    #region public struct RelationItemId : IEquatable<RelationItemId>

    /// <summary>
    /// Id of <see cref="RelationItem"/> instance
    /// </summary>
    public struct RelationItemId
    {

        private int _RelationId;
        public int RelationId
        {
            get { return _RelationId; }
        }
        private RelationItemSide _Side;
        public RelationItemSide Side
        {
            get { return _Side; }
        }
        /// <summary>
        /// default(RelationItemId) has RelationId 0 and the zero value of RelationItemSide. It
        /// equals Empty only if that zero value is Left.
        /// </summary>
        public static readonly RelationItemId Empty = new RelationItemId(0, RelationItemSide.Left);
        public RelationItemId(int relationId, RelationItemSide side)
        {
            _RelationId = relationId;
            _Side = side;
        }
        public override string ToString()
        {
            return RelationId.ToString() + "." + Side.ToString();
        }
        /// <summary>
        /// This hashes the "id.Side" text, e.g. "5.Left". Equal values give equal text, so the hash
        /// agrees with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }
        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is RelationItemId))
                return false;
            RelationItemId id = (RelationItemId)obj;
            return id._RelationId == this._RelationId && id._Side == this._Side;
        }
        /// <summary>
        /// Casting a struct to object boxes it, and a boxed value is never null. So both operators
        /// always end in Equals and compare by value.
        /// </summary>
        public static bool operator ==(RelationItemId relationId1, RelationItemId relationId2)
        {
            if ((object)relationId1 != null) return relationId1.Equals(relationId2);
            return ((object)relationId2 == null);
        }
        public static bool operator !=(RelationItemId relationId1, RelationItemId relationId2)
        {
            if ((object)relationId1 != null) return !relationId1.Equals(relationId2);
            return ((object)relationId2 != null);
        }
    }

    #endregion public struct RelationItemId : IEquatable<RelationItemId>

    #region public sealed class RelationItemList : ServiceGateList<RelationItem>

    /// <summary>
    /// Represents a list of <see cref="RelationItem"/> instances.
    /// </summary>
    public sealed class RelationItemList : ServiceGateList<RelationItem>
    {
        /// <summary>
        /// Adds a new item to the collection.
        /// </summary>
        /// <param name="staticRelationName">Name of the static relation.</param>
        public void Add(string staticRelationName)
        {
            RelationItem item = new RelationItem(staticRelationName);
            base.Add(item);
        }
        /// <summary>
        /// Adds a new item to the collection.
        /// </summary>
        /// <param name="relationId">The id of the relation.</param>
        /// <param name="relationSide">The side of the relation.</param>
        public void Add(int relationId, RelationItemSide relationSide)
        {
            RelationItem item = new RelationItem(relationSide, relationId);
            base.Add(item);
        }
        /// <summary>
        /// This matches on RelationId alone and ignores Side. With 5.Left and 5.Right both present,
        /// it returns whichever comes first.
        /// </summary>
        internal int IndexOf(int relationId)
        {
            foreach (RelationItem item in this)
                if (item.RelationId == relationId)
                    return IndexOf(item);

            return -1;
        }
        /// <summary>
        /// Returns the first relation in the list with the specified transformation id,
        /// or null if no such relation is a member of the list.
        /// </summary>
        /// <param name="transformationId">The transformation id of the relation.</param>
        public RelationItem FindByTransformationId(string transformationId)
        {
            // This compares with ==, which is ordinal and case-sensitive. A null argument finds
            // the first relation without a transformation id.
            foreach (RelationItem item in this)
                if (item.TransformationId == transformationId)
                    return item;

            return null;
        }
        /// <summary>
        /// Returns the first relation in the list with the specified relation id,
        /// or null if no such relation is a member of the list.
        /// </summary>
        /// <param name="relationId">The relation id of the relation.</param>
        public RelationItem FindByRelationId(int relationId)
        {
            // Like the internal IndexOf(int), this ignores Side and returns the first item with
            // the id.
            foreach (RelationItem item in this)
                if (item.RelationId == relationId)
                    return item;

            return null;
        }
        /// <summary>
        /// Adds a new item to the collection.
        /// </summary>
        /// <param name="staticRelationName">Name of the static relation.</param>
        /// <param name="triggerEvents">Trigger events after replace data</param>
        public void Add(string staticRelationName, bool triggerEvents)
        {
            RelationItem item = new RelationItem(staticRelationName, triggerEvents);
            base.Add(item);
        }
        /// <summary>
        /// Adds a new item to the collection.
        /// </summary>
        /// <param name="relationId">The id of the relation.</param>
        /// <param name="relationSide">The side of the relation.</param>
        /// <param name="triggerEvents">Trigger events after replace data</param>
        public void Add(int relationId, RelationItemSide relationSide, bool triggerEvents)
        {
            RelationItem item = new RelationItem(relationSide, relationId, triggerEvents);
            base.Add(item);
        }

        /// <summary>
        /// Returns the index of the specified item or -1 if the item is not a member of the list.
        /// </summary>
        /// <param name="relationId">The id of the relation.</param>
        /// <param name="relationSide">The side of the relation.</param>
        public int IndexOf(int relationId, RelationItemSide relationSide)
        {
            foreach (RelationItem item in this)
            {
                if (item.Side == relationSide && item.RelationId == relationId)
                    return IndexOf(item);
            }
            return -1;
        }
        public int IndexOf(RelationItemId relationItemId)
        {
            foreach (RelationItem item in this)
            {
                // This compares the full Id, that is both RelationId and Side.
                if (item.Id == relationItemId)
                    return IndexOf(item);
            }
            return -1;
        }
        /// <summary>
        /// Returns the index of the specified item or -1 if the item is not a member of the list.
        /// </summary>
        /// <param name="staticRelationName">Name of the static relation.</param>
        /// <param name="side">The side of the relation.</param>
        public int IndexOf(string staticRelationName, RelationItemSide side)
        {
            foreach (RelationItem item in this)
            {
                // Names compare case-insensitively under the invariant culture, so "Owner" finds
                // "OWNER". A null name matches the first item on that side without a
                // StaticRelationName, including one addressed only by RelationId.
                if (item.Side == side && String.Equals(item.StaticRelationName, staticRelationName, StringComparison.InvariantCultureIgnoreCase))
                    return IndexOf(item);
            }
            return -1;
        }
        /// <summary>
        /// Returns the index of the specified item or -1 if the item is not a member of the list.
        /// </summary>
        /// <param name="staticRelationName">Name of the static relation.</param>
        public int IndexOf(string staticRelationName)
        {
            // The name overloads without a side default to Left, the side the string constructor
            // assigns.
            return IndexOf(staticRelationName, RelationItemSide.Left);
        }
        /// <summary>
        /// Checks whether the list contains a relation item with the specified static relation name.
        /// </summary>
        /// <param name="staticRelationName">Name of the static relation.</param>
        /// <param name="side">The side of the relation.</param>
        public bool Contains(string staticRelationName, RelationItemSide side)
        {
            int pos = IndexOf(staticRelationName, side);
            return pos > -1;
        }
        public bool Contains(RelationItemId relationItemId)
        {
            int pos = IndexOf(relationItemId);
            return pos > -1;
        }
        /// <summary>
        /// Checks whether the list contains an item with the specified relation id.
        /// </summary>
        /// <param name="relationId">The id of the relation.</param>
        /// <param name="relationSide">The side of the relation.</param>
        public bool Contains(int relationId, RelationItemSide relationSide)
        {
            int pos = IndexOf(relationId, relationSide);
            return pos > -1;
        }

        /// <summary>
        /// These throw via ThrowHelper instead of returning -1 or null. The indexers use them, so a
        /// missing relation raises an exception there, while IndexOf, Contains and the Find methods
        /// report absence.
        /// </summary>
        internal RelationItem GetItemOrThrowException(string staticRelationName, RelationItemSide side)
        {
            int pos = IndexOf(staticRelationName, side);

            if (pos == -1)
                throw ThrowHelper.ItemNotInCollection("Relation", staticRelationName);

            return this[pos];
        }
        internal RelationItem GetItemOrThrowException(RelationItemId relationItemId)
        {
            int pos = IndexOf(relationItemId);

            if (pos == -1)
                throw ThrowHelper.ItemNotInCollection("Relation", relationItemId);

            return this[pos];
        }
        internal RelationItem GetItemOrThrowException(int relationId, RelationItemSide relationSide)
        {
            return GetItemOrThrowException(new RelationItemId(relationId, relationSide));
        }
        /// <summary>
        /// Gets an item in the list by its static relation name.
        /// </summary>
        /// <param name="staticRelationName">Name of the static relation.</param>
        /// <param name="side">The side of the relation.</param>
        public RelationItem this[string staticRelationName, RelationItemSide side]
        {
            get { return GetItemOrThrowException(staticRelationName, side); }
        }
        /// <summary>
        /// Gets an item in the list by its static relation name.
        /// </summary>
        /// <param name="staticRelationName">Name of the static relation.</param>
        public RelationItem this[string staticRelationName]
        {
            get { return GetItemOrThrowException(staticRelationName, RelationItemSide.Left); }
        }
        public RelationItem this[int relationId, RelationItemSide relationSide]
        {
            get { return GetItemOrThrowException(relationId, relationSide); }
        }
        public RelationItem this[RelationItemId relationItemId]
        {
            get { return GetItemOrThrowException(relationItemId); }
        }
    }

    #endregion

    #region public abstract class RecordDataRow : IOperationItem

    /// <summary>
    /// Provides a base class for <see cref="MasterDataRow"/> and <see cref="SlaveDataRow"/>.
    /// This class cannot be inherited directly.
    /// </summary>
    public abstract class RecordDataRow
    {
        /// <summary>
        /// Returns the instance type.
        /// </summary>
        public abstract RecordDataRowType RowType { get; }

        /// <summary>
        /// Gets or sets the relations of this record.
        /// </summary>
        public RelationItemList Relations
        {
            get { return _Relations; }
            set { _Relations = value; }
        }
        private RelationItemList _Relations = new RelationItemList();

        /// <summary>
        /// Gets or sets the attributes of this record.
        /// </summary>
        public AttributeItemList Attributes
        {
            get { return _Attributes; }
            set { _Attributes = value; }
        }
        private AttributeItemList _Attributes = new AttributeItemList();

        /// <summary>
        /// Sets an attribute value.
        /// </summary>
        /// <param name="name">The name of the attribute.</param>
        /// <param name="value">The value of the attribute.</param>
        /// <param name="triggerEvents">Trigger events after replace data</param>
        public void SetAttribute(string name, object value, bool triggerEvents)
        {
            // An existing attribute is updated in place, with both Value and TriggerEvents
            // overwritten. A new one is added only when the name is absent, so this method never
            // creates duplicates.
            int index = Attributes.IndexOf(name);
            if (index == -1)
                this.Attributes.Add(name, value, triggerEvents);
            else
            {
                AttributeItem item = this.Attributes[index];
                item.Value = value;
                item.TriggerEvents = triggerEvents;
            }
        }
        public void SetAttribute(string name, object value)
        {
            SetAttribute(name, value, false);
        }
        /// <summary>
        /// Sets the related record
        /// </summary>
        public void SetRelation(string staticRelationName, DataRecord relatedRecord)
        {
            SetRelation(staticRelationName, false, relatedRecord);
        }
        /// <summary>
        /// Sets the related record by the static relation name.
        /// </summary>
        /// <param name="staticRelationName">Name of the static relation.</param>
        /// <param name="triggerEvents">Trigger events after replace data</param>
        public void SetRelation(string staticRelationName, bool triggerEvents, DataRecord relatedRecord)
        {
            // Only the Left side is searched, and Relations.Add(string) creates a Left item. So
            // this overload never finds or creates a named relation on the Right side.
            int index = Relations.IndexOf(staticRelationName);
            if (index == -1)
            {
                Relations.Add(staticRelationName);
                // This relies on Add appending at the end of the list.
                index = Relations.Count - 1;
            }
            // A null record leaves related as null. That clears the relation's records but keeps
            // the relation item itself in the list.
            DataRecord[] related = null;
            
            if (relatedRecord != null)
                related = new DataRecord[] { relatedRecord };

            _SetRelation(index, triggerEvents, related);
        }
        /// <summary>
        /// Sets the related records by the relation id.
        /// </summary>
        /// <param name="relationId">The id of the relation.</param>
        /// <param name="side">The side of the relation.</param>
        /// <param name="triggerEvents">Trigger events after replace data</param>
        /// <param name="relatedRecords">The data records.</param>
        public void SetRelation(int relationId, RelationItemSide side, 
            bool triggerEvents, IEnumerable<DataRecord> relatedRecords)
        {
            int index = Relations.IndexOf(relationId, side);
            if (index == -1)
            {
                Relations.Add(relationId, side);
                index = Relations.Count - 1;
            }
            _SetRelation(index, triggerEvents, relatedRecords);
        }
        /// <summary>
        /// If no records follow the flag, params passes an empty array and the relation's records
        /// are cleared.
        /// </summary>
        public void SetRelation(int relationId, RelationItemSide side, 
            bool triggerEvents, params DataRecord[] relatedRecords)
        {
            SetRelation(relationId, side, triggerEvents, (IEnumerable<DataRecord>)relatedRecords);
        }
        public void SetRelation(int relationId, RelationItemSide side,
            params DataRecord[] relatedRecords)
        {
            SetRelation(relationId, side, false, relatedRecords);
        }
        public void SetRelation(int relationId, RelationItemSide side, 
            IEnumerable<DataRecord> relatedRecords)
        {
            SetRelation(relationId, side, false, relatedRecords);
        }

        /// <summary>
        /// This replaces the records, never merges them: the old records are cleared before the new
        /// ones are added. relatedRecords must not be the item's own Records list. It would be
        /// cleared before being copied and so end up empty.
        /// </summary>
        private void _SetRelation(int index, bool triggerEvents, IEnumerable<DataRecord> relatedRecords)
        {
            RelationItem item = Relations[index];
            // TriggerEvents is overwritten on every call, so a later call with false undoes an
            // earlier true.
            item.TriggerEvents = triggerEvents;
            item.Records.Clear();
            if (relatedRecords != null)
                item.Records.AddRange(relatedRecords);
        }
        /// <summary>
        /// Gets the single related record for the specified relation if it exists,
        /// otherwise null.
        /// </summary>
        /// <param name="staticRelationName">Name of the static relation.</param>
        public DataRecord GetRelatedRecord(string staticRelationName)
        {
            // This throws when the relation is missing. It returns null when the relation exists
            // but has no records, and only the first record when it has several.
            DataRecordList records = Relations.GetItemOrThrowException(staticRelationName, RelationItemSide.Left).Records;
            return records.Count > 0 ? records[0] : null;
        }
        /// <summary>
        /// Gets the single related record for the specified relation if it exists,
        /// otherwise null.
        /// </summary>
        /// <param name="relationId">The id of the relation.</param>
        /// <param name="side">The side of the relation.</param>
        public DataRecord GetRelatedRecord(int relationId, RelationItemSide side)
        {
            DataRecordList records = Relations.GetItemOrThrowException(relationId, side).Records;
            return records.Count > 0 ? records[0] : null;
        }
        /// <summary>
        /// This returns the relation's own list, so changes to it change the relation.
        /// </summary>
        public DataRecordList GetRelatedRecords(int relationId, RelationItemSide side)
        {
            return Relations.GetItemOrThrowException(relationId, side).Records;
        }
        /// <summary>
        /// Attribute of current row with given name.
        /// </summary>
        /// <param name="name">Name of attribute.</param>
        /// <returns>Value of attribute of current row or throw exception</returns>
        public object GetAttribute(string name)
        {
            return Attributes.GetItemOrThrowException(name).Value;
        }
        /// <summary>
        /// Attribute of current row with given name.
        /// </summary>
        /// <param name="name">Name of attribute.</param>
        /// <returns>Value of attribute of current row or throw exception</returns>
        public string GetAttributeString(string name)
        {
            // A missing attribute throws. A null Value makes ToString throw NullReferenceException
            // instead of returning null.
            return Attributes.GetItemOrThrowException(name).Value.ToString();
        }
        /// <summary>
        /// Attribute of current row with given name.
        /// </summary>
        /// <param name="name">Name of attribute.</param>
        /// <param name="defaultValue">Value of default</param>
        /// <returns>Value of attribute of current row or throw exception</returns>
        public int GetAttributeInt32(string name, int defaultValue)
        {
            // defaultValue only takes part in the conversion. A missing attribute still throws
            // here, before SystemConvert sees anything.
            object value = Attributes.GetItemOrThrowException(name).Value;
            return SystemConvert.ToInt32(value, defaultValue);
        }
        /// <summary>
        /// Attribute of current row with given name.
        /// </summary>
        /// <param name="name">Name of attribute.</param>
        /// <returns>Value of attribute of current row or throw exception</returns>
        public int GetAttributeInt32(string name)
        {
            object value = Attributes.GetItemOrThrowException(name).Value;
            return SystemConvert.ToInt32(value);
        }
        /// <summary>
        /// Attribute of current row with given name.
        /// </summary>
        /// <param name="name">Name of attribute.</param>
        /// <param name="defaultValue">Value of default</param>
        /// <returns>Value of attribute of current row or throw exception</returns>
        public long GetAttributeInt64(string name, long defaultValue)
        {
            object value = Attributes.GetItemOrThrowException(name).Value;
            return SystemConvert.ToInt64(value, defaultValue);
        }
        /// <summary>
        /// Attribute of current row with given name.
        /// </summary>
        /// <param name="name">Name of attribute.</param>
        /// <returns>Value of attribute of current row or throw exception</returns>
        public long GetAttributeInt64(string name)
        {
            object value = Attributes.GetItemOrThrowException(name).Value;
            return SystemConvert.ToInt64(value);
        }
        /// <summary>
        /// Attribute of current row with given name.
        /// </summary>
        /// <param name="name">Name of attribute.</param>
        /// <param name="defaultValue">Value of default</param>
        /// <returns>Value of attribute of current row or throw exception</returns>
        public decimal GetAttributeDecimal(string name, decimal defaultValue)
        {
            object value = Attributes.GetItemOrThrowException(name).Value;
            return SystemConvert.ToDecimal(value, defaultValue);
        }
        /// <summary>
        /// Attribute of current row with given name.
        /// </summary>
        /// <param name="name">Name of attribute.</param>
        /// <returns>Value of attribute of current row or throw exception</returns>
        public decimal GetAttributeDecimal(string name)
        {
            object value = Attributes.GetItemOrThrowException(name).Value;
            return SystemConvert.ToDecimal(value);
        }
        /// <summary>
        /// Attribute of current row with given name.
        /// </summary>
        /// <param name="name">Name of attribute.</param>
        /// <returns>Value of attribute of current row or throw exception</returns>
        public DateTime GetAttributeDateTime(string name)
        {
            object value = Attributes.GetItemOrThrowException(name).Value;
            return SystemConvert.ToDateTime(value);
        }
        /// <summary>
        /// Attribute of current row with given name.
        /// </summary>
        /// <param name="name">Name of attribute.</param>
        /// <param name="defaultValue">Value of default</param>
        /// <returns>Value of attribute of current row or throw exception</returns>
        public DateTime GetAttributeDateTime(string name, DateTime defaultValue)
        {
            object value = Attributes.GetItemOrThrowException(name).Value;
            return SystemConvert.ToDateTime(value, defaultValue);
        }
    }

    #endregion public abstract class RecordDataRow : IOperationItem

    #region public sealed class MasterDataRow : RecordDataRow

    /// <summary>
    /// Represents the header data of a <see cref="RecordDataItem"/>.
    /// </summary>
    public sealed class MasterDataRow : RecordDataRow
    {
        public override RecordDataRowType RowType
        {
            get { return RecordDataRowType.Master; }
        }
    }

    #endregion

    #region public sealed class SlaveDataRow : RecordDataRow

    /// <summary>
    /// Represents a slave data row, which is a <see cref="RecordDataItem"/> that belongs to one
    /// or more other data items.
    /// </summary>
    public sealed class SlaveDataRow : RecordDataRow
    {
        internal const string ClassElementName = "SLAVE";

        public int SlaveId
        {
            get { return _SlaveId; }
            set { _SlaveId = value; }
        }
        private int _SlaveId;

        public int RowOrdinalNumber
        {
            get { return _RowOrdinalNumber; }
            set { _RowOrdinalNumber = value; }
        }
        private int _RowOrdinalNumber;

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        public SlaveDataRow() { }

        internal void Write(System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement(SlaveDataRow.ClassElementName);
            this._WriteData(writer);
            writer.WriteEndElement();
        }
        private void _WriteData(System.Xml.XmlWriter writer)
        {
            // Ids and row numbers of zero or less are not written, and reading an absent attribute
            // leaves 0.
            if (SlaveId > 0)
                writer.WriteAttributeString("ENTRYID", XmlGateConvert.ToString(SlaveId));
            if (RowOrdinalNumber > 0)
                writer.WriteAttributeString("ROW", XmlGateConvert.ToString(RowOrdinalNumber));

            // Attributes and relations are handed over together as one list, and
            // GetSortedRecordEntities decides their order in the output.
            RecordEntityList entities = RecordEntityList.GetSortedRecordEntities(Attributes, Relations, null, null);
            entities.Write(writer);
        }


        /// <summary>
        /// Creates a new instance from its XML representation. The current element must be a slave record.
        /// </summary>
        internal SlaveDataRow(System.Xml.XmlReader reader)
        {
            XmlReadingSupport.CheckElement(reader, ClassElementName);
            this._ReadRecordAttributes(reader);
            this._ReadRecordEntities(reader);
        }
        private void _ReadRecordAttributes(XmlReader reader)
        {
            // Returning here skips MoveToElement. That is fine because the reader has not yet
            // moved off the element.
            if (reader.AttributeCount <= 0)
                // Nemam co cist
                return;

            // Every XML attribute other than ENTRYID and ROW becomes an AttributeItem, with the
            // names taken from the element as they stand.
            while (reader.MoveToNextAttribute())
            {
                switch (reader.Name)
                {
                    case "ENTRYID":
                        // An empty or non-numeric ENTRYID throws, while ROW below tolerates an
                        // empty value and keeps 0.
                        this.SlaveId = Int32.Parse(reader.Value);
                        break;
                    case "ROW":
                        // RowOrdinalNumber
                        if (!String.IsNullOrEmpty(reader.Value))
                            this.RowOrdinalNumber = Int32.Parse(reader.Value);
                        break;

                    default:
                        this.Attributes.Add(new AttributeItem(reader));
                        break;
                }
            }
            // This moves the reader back from the last attribute to the element. The child reading
            // that follows must start from the element node.
            reader.MoveToElement();
        }

        private void _ReadRecordEntities(System.Xml.XmlReader reader)
        {
            if (!XmlReadingSupport.MoveToFirstChildElement(reader))
                // Nemam co cist
                return;

            // Load Record Entities in their original order
            int depth = reader.Depth;
			// ordinalIndex is shared by relations and attributes, so it numbers all child entities in
			// document order. For example, RELATION, ATTRIBUTE, RELATION get 1, 2, 3. Attributes
			// taken from the element's XML attributes above get no number here.
			int ordinalIndex = 1;
            while (reader.Depth == depth)
            {
                switch (reader.Name)
                {
                    case "RELATION":
                        RelationItem relationItem = new RelationItem(reader);
                        relationItem.OrdinalIndex = ordinalIndex;
						ordinalIndex++;
                        this.Relations.Add(relationItem);
                        break;

                    case "ATTRIBUTE":
                        AttributeItem attributeItem = new AttributeItem(reader);
                        attributeItem.OrdinalIndex = ordinalIndex;
						ordinalIndex++;
                        this.Attributes.Add(attributeItem);
                        break;

                    // RelationItem and SlaveDataRowList skip unknown children, but a slave row
                    // rejects any child other than RELATION or ATTRIBUTE. The reader is left on
                    // the offending element.
                    default:
                        throw new ApplicationException(String.Format(
                            "Unexpected element {0}.", reader.Name));
                }
            }
            // This consumes the SLAVE end tag so the caller continues at the next sibling.
            reader.ReadEndElement();
        }
        public override RecordDataRowType RowType
        {
            get { return RecordDataRowType.Slave; }
        }

    }
    #endregion

    #region public sealed class SlaveDataRowList : ServiceGateList<SlaveDataRow>

    /// <summary>
    /// Represents the data of one or more slave data items.
    /// </summary>
    public sealed class SlaveDataRowList : ServiceGateList<SlaveDataRow>, IRecordEntity
    {
        internal const string ClassElementName = "SLAVES";

        /// <summary>
        /// Defines an action that takes place for the slave data items,
        /// for example, creation, deletion or change.
        /// Default value is <see cref="SlaveDataRowAction.Synchronize"/>.
        /// </summary>
        public SlaveDataRowAction Action
        {
            get { return _Action; }
            set { _Action = value; }
        }
        /// <summary>
        /// Only None is omitted on writing, so this default Synchronize is written out explicitly.
        /// RelationItem, by contrast, omits Synchronize.
        /// </summary>
        private SlaveDataRowAction _Action = SlaveDataRowAction.Synchronize;

        /// <summary>
        /// Defines the key data items to use when the
        /// slave data items have no unique numbers and if the
        /// <see cref="SlaveDataRow.RowOrdinalNumber"/> property is set to 0.
        /// </summary>
        public SlaveKeyDataItemList KeyDataItems
        {
            get { return _KeyDataItems; }
            set { _KeyDataItems = value; }
        }
        private SlaveKeyDataItemList _KeyDataItems;

        public void Write(System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement(ClassElementName);

            if (Action != SlaveDataRowAction.None)
                writer.WriteAttributeString("action", XmlGateConvert.FromSlaveActionType(Action));

            // Key items go out before any row, while the writer can still add attributes to
            // SLAVES. The reader takes them from the keyAttributes attribute.
            if (KeyDataItems != null)
                KeyDataItems.Write(writer);

            foreach (SlaveDataRow row in this)
            {
                row.Write(writer);
            }

            writer.WriteEndElement();
        }


        internal SlaveDataRowList(System.Xml.XmlReader reader)
        {
            XmlReadingSupport.CheckElement(reader, ClassElementName);

            Action = XmlGateConvert.ToSlaveActionType(reader);

            // An absent or empty keyAttributes leaves KeyDataItems null, and Write then writes no
            // key items.
            string s = reader.GetAttribute("keyAttributes");
            if (!string.IsNullOrEmpty(s))
                KeyDataItems = new SlaveKeyDataItemList(s);

            if (XmlReadingSupport.MoveToFirstChildElement(reader))
            {
                int depth = reader.Depth;
                while (reader.Depth == depth)
                {
                    switch (reader.Name)
                    {
                        case SlaveDataRow.ClassElementName:
                            this.Add(new SlaveDataRow(reader));
                            break;
                        default:
                            // Unknown children are skipped, so extra elements under SLAVES are
                            // tolerated.
                            XmlReadingSupport.SkipCurrentElement(reader);
                            break;
                    }
                }
                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        public SlaveDataRowList() { }

        #region IRecordEntity Members

        /// <summary>
        /// Gets the <see cref="RecordEntityType"/> that characterizes this instance.
        /// </summary>
        public RecordEntityType EntityType
        {
            get { return RecordEntityType.Slaves; }
        }
        /// <summary>
        /// Gets or sets the ordinal number of the record entity.
        /// </summary>
        public int OrdinalIndex
        {
            get { return _OrdinalIndex; }
            set
            {
                // Every assigned value passes CheckOrdinalIndex; the field's initial 0 does not.
                RecordEntityHelper.CheckOrdinalIndex(value);
                _OrdinalIndex = value;
            }
        }
        private int _OrdinalIndex = 0;

        #endregion
    }

    #endregion public sealed class SlaveDataRowList : ServiceGateList<SlaveDataRow>

    #region internal class NonRecordElementReadEventArgs : EventArgs

    /// <summary>
    /// This hands the live reader to a handler. Anything the handler reads moves the same reader
    /// the caller continues with.
    /// </summary>
    internal class NonRecordElementReadEventArgs : EventArgs
    {
        internal readonly System.Xml.XmlReader Reader;

        internal NonRecordElementReadEventArgs(System.Xml.XmlReader reader)
        {
            Reader = reader;
        }
    }

    #endregion internal class NonRecordElementReadEventArgs : EventArgs

    #region Struct Gunid

    /// <summary>
    /// Represents un unique number (GUID) of a data record.
    /// </summary>
    public struct Gunid : IEquatable<Gunid>
    {
        /// <summary>
        /// This field stays null in default(Gunid). The getter below maps that null to the empty
        /// string, so default(Gunid) equals Empty and IsEmpty is true for it.
        /// </summary>
        private string __Value;
        private string _Value
        {
            get
            {
                if (__Value == null)
                    __Value = String.Empty;
                return __Value;
            }
        }


        /// <summary>
        /// Gets whether this instance is the empty GUID.
        /// </summary>
        public bool IsEmpty { get { return (this == Empty); } }

        /// <summary>
        /// Null is rejected here, so the implicit conversion from a null string also throws
        /// ArgumentNullException. Use Empty for no value.
        /// </summary>
        public Gunid(string value)
        {
            if (value == null)
                throw new ArgumentNullException("value");
            __Value = value;
        }

        /// <summary>
        /// The strings are compared ordinally and case-sensitively, so values that differ only in
        /// case are distinct. Equals and GetHashCode use the same string, so they agree.
        /// </summary>
        public static bool operator ==(Gunid a, Gunid b)
        {
            if (a._Value != b._Value)
                return false;
            return true;
        }
        public static bool operator !=(Gunid a, Gunid b)
        {
            return !(a == b);
        }
        public bool Equals(Gunid g)
        {
            if (g._Value != _Value)
                return false;
            return true;
        }
        public override bool Equals(object o)
        {
            if (o == null || !(o is Gunid))
            {
                return false;
            }
            else if (((Gunid)o)._Value != _Value)
            {
                return false;
            }
            return true;
        }
        public override int GetHashCode()
        {
            return _Value.GetHashCode();
        }

        public static implicit operator string(Gunid x)
        {
            return x.ToString();
        }
        public static implicit operator Gunid(string x)
        {
            return new Gunid(x);
        }

        public override string ToString()
        {
            return this._Value;
        }


        /// <summary>
        /// Represents an empty GUID.
        /// </summary>
        public static readonly Gunid Empty = new Gunid(String.Empty);
    }

    #endregion public struct Gunid
    #region Struct RecordReference

    /// <summary>
    /// Represents the reference of a data record.
    /// </summary>
    public struct RecordReference : IEquatable<RecordReference>
    {
        /// <summary>
        /// The whole state lives in this one string. Null means NotSet, the empty string means
        /// Null, and any other text is a set reference. So default(RecordReference) equals NotSet,
        /// and IsSet is true for Null as well. Test IsNull when an explicit null must be told
        /// apart.
        /// </summary>
        private readonly string _Value;

        /// <summary>
        /// Gets whether the value of this instance is <see cref="RecordReference.NotSet"/>.
        /// </summary>
        public bool IsSet { get { return this != NotSet; } }
        /// <summary>
        /// Gets whether the value of this instance is <see cref="RecordReference.Null"/>.
        /// </summary>
        public bool IsNull { get { return this == Null; } }

        /// <summary>
        /// This maps null and empty to NotSet, not Null. It is only called from the implicit
        /// conversion, which sends null and empty to Null first. So this path only ever stores a
        /// non-empty value.
        /// </summary>
        private RecordReference(string value)
        {
            if (String.IsNullOrEmpty(value))
            {
                this._Value = null;
            }
            else
            {
                this._Value = value;
            }
        }

        private RecordReference(State state)
        {
            switch (state)
            {
                case State.NotSet:
                    this._Value = null;
                    break;
                case State.Null:
                    this._Value = string.Empty;
                    break;
                default:
                    throw new InvalidOperationException();
            }
        }
        public static readonly RecordReference NotSet = new RecordReference(RecordReference.State.NotSet);
        public static readonly RecordReference Null = new RecordReference(RecordReference.State.Null);

        private enum State
        {
            NotSet = 1,
            Null = 2,
            Set = 3
        }

        public static bool operator ==(RecordReference a, RecordReference b)
        {
            if (a._Value != b._Value)
                return false;
            return true;
        }
        public static bool operator !=(RecordReference a, RecordReference b)
        {
            return !(a == b);
        }
        public bool Equals(RecordReference other)
        {
            if (other._Value != _Value)
                return false;
            return true;
        }
        /// <summary>
        /// A null argument counts as equal only to the Null state. So NotSet.Equals(null) is false
        /// while Null.Equals(null) is true. Strings go through the implicit conversion first, so
        /// Equals("") and Equals(null) give the same answer.
        /// </summary>
        public override bool Equals(object other)
        {
            if (other == null)
            {
                return IsNull;
            }
            else
            {
                if (other is RecordReference)
                {
                    return Equals((RecordReference)other);
                }
                else if (other is string)
                {
                    return Equals((RecordReference)(string)other);
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// NotSet and Null share the empty-string hash although they are unequal. This is allowed,
        /// and equal values still always hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return (_Value == null) ? string.Empty.GetHashCode() : _Value.GetHashCode();
        }

        /// <summary>
        /// NotSet and Null both convert to a null string. A round trip through string therefore
        /// turns NotSet into Null: NotSet → null → Null.
        /// </summary>
        public static implicit operator string(RecordReference x)
        {
            if (String.IsNullOrEmpty(x._Value))
            {
                return null;
            }
            else
            {
                return x._Value;
            }
        }
        public static implicit operator RecordReference(string x)
        {
            if (string.IsNullOrEmpty(x))
            {
                return RecordReference.Null;
            }
            else
            {
                return new RecordReference(x);
            }
        }
        /// <summary>
        /// Gives the empty string for both NotSet and Null; only a set reference yields text.
        /// </summary>
        public override string ToString()
        {
            return _Value == null ? string.Empty : _Value;
        }
    }

    #endregion public struct RecordReference
    #region Struct RecordName

    /// <summary>
    /// Represents the name of a data record.
    /// </summary>
    public struct RecordName : IEquatable<RecordName>
    {
        /// <summary>
        /// Uses the same encoding as RecordReference: null is NotSet, the empty string is Null,
        /// anything else is a name. default(RecordName) equals NotSet, and NotSet turns into Null
        /// after a round trip through string.
        /// </summary>
        private readonly string _Value;

        /// <summary>
        /// Gets whether the value of this instance is <see cref="RecordName.NotSet"/>.
        /// </summary>
        public bool IsSet { get { return this != NotSet; } }
        /// <summary>
        /// Gets whether the value of this instance is <see cref="RecordName.Null"/>.
        /// </summary>
        public bool IsNull { get { return this == Null; } }

        private RecordName(string value)
        {
            if (String.IsNullOrEmpty(value))
            {
                this._Value = null;
            }
            else
            {
                this._Value = value;
            }
        }
        private RecordName(State state)
        {
            switch (state)
            {
                case State.NotSet:
                    this._Value = null;
                    break;
                case State.Null:
                    this._Value = string.Empty;
                    break;
                default:
                    throw new InvalidOperationException();
            }
        }

        public static readonly RecordName NotSet = new RecordName(RecordName.State.NotSet);
        public static readonly RecordName Null = new RecordName(RecordName.State.Null);


        private enum State
        {
            NotSet = 1,
            Null = 2
        }

        public static bool operator ==(RecordName a, RecordName b)
        {
            if (a._Value != b._Value)
                return false;
            return true;
        }
        public static bool operator !=(RecordName a, RecordName b)
        {
            return !(a == b);
        }
        public bool Equals(RecordName other)
        {
            if (other._Value != _Value)
                return false;
            return true;
        }
        /// <summary>
        /// As in RecordReference, null equals only the Null state, and a string argument is
        /// compared after the implicit conversion.
        /// </summary>
        public override bool Equals(object other)
        {
            if (other == null)
            {
                return IsNull;
            }
            else
            {
                if (other is RecordName)
                {
                    return Equals((RecordName)other);
                }
                else if (other is string)
                {
                    return Equals((RecordName)(string)other);
                }
                else
                {
                    return false;
                }
            }
        }
        public override int GetHashCode()
        {
            return (_Value == null) ? string.Empty.GetHashCode() : _Value.GetHashCode();
        }

        public static implicit operator string(RecordName x)
        {
            if (String.IsNullOrEmpty(x._Value))
            {
                return null;
            }
            else
            {
                return x._Value;
            }
        }
        public static implicit operator RecordName(string x)
        {
            if (string.IsNullOrEmpty(x))
            {
                return RecordName.Null;
            }
            else
            {
                return new RecordName(x);
            }
        }
        public override string ToString()
        {
            return _Value == null ? string.Empty : _Value;
        }
    }

    #endregion public struct RecordName


    #region public sealed class CategoryItem

    public sealed class CategoryItem
    {
        internal const string ClassElementName = "Category";

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }

        }
        private string _Name = String.Empty;

        public string Notation
        {
            get { return _Notation; }
            set { _Notation = value; }
        }
        private string _Notation = String.Empty;

        public string ParentName
        {
            get { return _ParentName; }
            set { _ParentName = value; }
        }
        private string _ParentName = String.Empty;

        public String SyncId
        {
            get { return _SyncId; }
            set { _SyncId = value; }
        }
        private String _SyncId = String.Empty;

        public String ParentSyncId
        {
            get { return _ParentSyncId; }
            set { _ParentSyncId = value; }
        }
        private String _ParentSyncId = String.Empty;

        #region nove metody pro praci s prvkem

        public CategoryItem(string notation)
        {
            Notation = notation;
        }
        public CategoryItem() { }

        #endregion nove metody pro praci s prvkem

        /// <summary>
        /// This does not check the element name itself. CategoryItemList only calls it for a
        /// Category element.
        /// </summary>
        internal CategoryItem(System.Xml.XmlReader reader)
        {
            if (XmlReadingSupport.MoveToFirstChildElement(reader))
            {
                int depth = reader.Depth;
                while (reader.Depth == depth)
                {
                    switch (reader.Name)
                    {
                        case "Notation":
                            // ReadElementContentAsString moves past the element, which lets the
                            // loop reach the next sibling.
                            Notation = reader.ReadElementContentAsString();
                            break;
                        case "Name":
                            Name = reader.ReadElementContentAsString();
                            break;
                        case "ParentName":
                            ParentName = reader.ReadElementContentAsString();
                            break;
                        case "SyncId":
                            SyncId = reader.ReadElementContentAsString();
                            break;
                        case "ParentSyncId":
                            ParentSyncId = reader.ReadElementContentAsString();
                            break;
                        default:
                            ThrowHelper.UnexpectedElement(reader,
                                new string[] { "Notation", "Name", "ParentName", "SyncId", "ParentSyncId" });
                            break;
                    }
                }
                reader.ReadEndElement();
            }
        }

        internal void Write(XmlWriter writer)
        {
            writer.WriteStartElement(ClassElementName);

            // Null and empty values are both left out, and a missing element reads back as the
            // empty-string default. So a null property becomes empty after a round trip.
            if (!string.IsNullOrEmpty(Notation)) writer.WriteElementString("Notation", Notation);
            if (!string.IsNullOrEmpty(Name)) writer.WriteElementString("Name", Name);
            if (!string.IsNullOrEmpty(ParentName)) writer.WriteElementString("ParentName", ParentName);
            if (!string.IsNullOrEmpty(SyncId)) writer.WriteElementString("SyncId", SyncId);
            if (!string.IsNullOrEmpty(ParentSyncId)) writer.WriteElementString("ParentSyncId", ParentSyncId);

            writer.WriteEndElement();
        }
    }
    #endregion public sealed class CategoryItem

    #region public sealed class CategoryItemList : ServiceGateList<CategoryItem>

    public sealed class CategoryItemList : ServiceGateList<CategoryItem>, IRecordEntity
    {
        internal const string ClassElementName = "Categories";

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        public CategoryItemList() { }

        #region IRecordEntity Members

        /// <summary>
        /// Gets the <see cref="RecordEntityType"/> that characterizes this instance.
        /// </summary>
        public RecordEntityType EntityType
        {
            get { return RecordEntityType.Categories; }
        }
        /// <summary>
        /// Gets or sets the ordinal number of the record entity.
        /// </summary>
        public int OrdinalIndex
        {
            get { return _OrdinalIndex; }
            set
            {
                RecordEntityHelper.CheckOrdinalIndex(value);
                _OrdinalIndex = value;
            }
        }
        private int _OrdinalIndex = 0;
        #endregion

        #region Read/Write Do/From XML

        internal CategoryItemList(System.Xml.XmlReader reader)
        {
            XmlReadingSupport.CheckElement(reader, ClassElementName);

            if (!XmlReadingSupport.MoveToFirstChildElement(reader))
                return;

            int depth = reader.Depth;
            while (reader.Depth == depth)
            {
                switch (reader.Name)
                {
                    // Only Category children are accepted; anything else goes to
                    // ThrowHelper.UnexpectedElement.
                    case CategoryItem.ClassElementName:
                        this.Add(new CategoryItem(reader));
                        break;
                    default:
                        ThrowHelper.UnexpectedElement(reader, new string[] { CategoryItem.ClassElementName });
                        break;
                }
            }
            reader.ReadEndElement();
        }

        public void Write(XmlWriter writer)
        {
            writer.WriteStartElement(ClassElementName);

            foreach (CategoryItem e in this)
            {
                e.Write(writer);
            }
            writer.WriteEndElement();
        }

        #endregion Read/Write Do/From XML

    }

    #endregion public sealed class CategoryItemList : ServiceGateList<CategoryItem>

    #region public sealed class KeyDataItemList : ServiceGateList<string>

    /// <summary>
    /// Represents a list of the unique slave record attributes.
    /// </summary>
    public sealed class KeyDataItemList : ServiceGateList<string>
    {
        /// <summary>
        /// Creates a new list from the CSV string with name of the attributes.
        /// </summary>
        /// <param name="s">Names of the attributes, differentiated with commas.</param>
        public KeyDataItemList(string s)
        {
            // s must not be null. The text is split on commas and each part trimmed, with empty
            // parts dropped: "a, ,b," gives a and b. Duplicates are kept. A name containing a
            // comma cannot survive the round trip through Write.
            string[] split = s.Split(new char[] { ',' });
            foreach (string part in split)
            {
                string name = part.Trim();
                if (!string.IsNullOrEmpty(name))
                    Add(name);
            }
        }

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        public KeyDataItemList() { }
        /// <summary>
        /// Create instance from items in given list.
        /// </summary>
        /// <param name="list"></param>
        /// <exception cref="ArgumentNullException">Thrown when list is null</exception>
        public KeyDataItemList(KeyDataItemList list)
            : base(list)
        {

        }

        internal void Write(XmlWriter writer)
        {
            // This writes an attribute, so it must run while the writer is on an open start
            // element, before any child content.
            writer.WriteAttributeString("keyAttributes", this.ToString(","));
        }
        public KeyDataItemList(KeyDataItemPresets preset)
        {
            switch (preset)
            {
                case KeyDataItemPresets.RecordReference:
                    this.Add("reference_subjektu");
                    break;
                case KeyDataItemPresets.RecordName:
                    this.Add("nazev_subjektu");
                    break;
                // Any value other than the two presets throws, including undefined values cast
                // from integers.
                default:
                    throw new InvalidOperationException("Invalid KeyDataItemPresets item.");
            }
        }
    }

    #endregion public sealed class KeyDataItemList : ServiceGateList<string>

}
