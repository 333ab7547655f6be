using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Velmetia.WS.ServiceGate
{
    #region public abstract class RecordDataItem

    /// <summary>
    /// Provides a base class for the data items of a record row: attributes, relations,
    /// batch processings, defined changes and defined printings.
    /// </summary>
    [Serializable]
    public abstract class RecordDataItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RecordDataItem"/> class.
        /// </summary>
        internal RecordDataItem() { }

        /// <summary>
        /// Returns a value indicating the type of the data item.
        /// </summary>
        public abstract RecordDataItemType ItemType { get; }

        /// <summary>
        /// Writes the item as an XML element.
        /// </summary>
        internal abstract void WriteAsXmlElement(XmlWriter writer);

        /// <summary>
        /// Gets or sets whether events are triggered after the data is replaced.
        /// </summary>
        public bool TriggerEvents
        {
            get { return _TriggerEvents; }
            set { _TriggerEvents = value; }
        }
        private bool _TriggerEvents;

        /// <summary>
        /// Gets or sets the ordinal number of the item among the entities of its row.
        /// 0 (the default) means no order; such items are written after the ordered ones.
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

        /// <summary>
        /// Reads the triggerEvents attribute of the current element; a missing attribute gives false.
        /// </summary>
        internal void ReadTriggerEvents(XmlReader reader)
        {
            TriggerEvents = XmlGateConvert.ToTriggerEventsBoolean(reader.GetAttribute("triggerEvents"));
        }

        /// <summary>
        /// Writes the triggerEvents attribute, only when it is true. Must be called while the
        /// start element is still open.
        /// </summary>
        internal void WriteTriggerEvents(XmlWriter writer)
        {
            if (TriggerEvents)
                writer.WriteAttributeString("triggerEvents", XmlGateConvert.FromBoolean(TriggerEvents));
        }
    }

    #endregion public abstract class RecordDataItem

    #region internal static class RecordEntityHelper

    /// <summary>
    /// Checks shared by the record entities.
    /// </summary>
    internal static class RecordEntityHelper
    {
        /// <summary>
        /// An ordinal index must not be negative.
        /// </summary>
        internal static void CheckOrdinalIndex(int value)
        {
            if (value < 0)
                throw new ArgumentOutOfRangeException("value", value, "The ordinal index must not be negative.");
        }
    }

    #endregion internal static class RecordEntityHelper

    #region internal sealed class RecordEntityList : ServiceGateList<IRecordEntity>

    /// <summary>
    /// The entities of a record row (attributes, relations, slave rows, categories, ...) in the
    /// order in which they are written.
    /// </summary>
    internal sealed class RecordEntityList : ServiceGateList<IRecordEntity>
    {
        internal RecordEntityList() { }

        /// <summary>
        /// Gathers the entities of a row and sorts them by <see cref="IRecordEntity.OrdinalIndex"/>.
        /// Entities with index 0 keep the order in which they are given (attributes, relations,
        /// slave rows, categories, others) and come after the numbered ones. Null lists are skipped.
        /// </summary>
        internal static RecordEntityList GetSortedRecordEntities(AttributeItemList attributes, RelationItemList relations,
            SlaveDataRowList slaves, CategoryItemList categories, params IRecordEntity[] others)
        {
            List<IRecordEntity> all = new List<IRecordEntity>();
            if (attributes != null) all.AddRange(attributes);
            if (relations != null) all.AddRange(relations);
            if (slaves != null) all.Add(slaves);
            if (categories != null) all.Add(categories);
            if (others != null)
                foreach (IRecordEntity other in others)
                    if (other != null) all.Add(other);

            RecordEntityList list = new RecordEntityList();
            // OrderBy is stable, so entities with the same index keep the order above.
            list.AddRange(all.OrderBy(e => e.OrdinalIndex == 0 ? int.MaxValue : e.OrdinalIndex));
            return list;
        }

        /// <summary>
        /// Writes each entity as its XML element.
        /// </summary>
        internal void Write(XmlWriter writer)
        {
            foreach (IRecordEntity entity in this)
            {
                if (entity is RecordDataItem)
                    ((RecordDataItem)entity).WriteAsXmlElement(writer);
                else if (entity is SlaveDataRowList)
                    ((SlaveDataRowList)entity).Write(writer);
                else if (entity is CategoryItemList)
                    ((CategoryItemList)entity).Write(writer);
                else
                    throw new ServiceGateException(string.Format("Unsupported record entity «{0}».", entity.GetType().FullName));
            }
        }
    }

    #endregion internal sealed class RecordEntityList : ServiceGateList<IRecordEntity>

    #region public sealed class AttributeItem : RecordDataItem, IRecordEntity

    /// <summary>
    /// Represents one attribute (name and value) of a record row.
    /// </summary>
    public sealed class AttributeItem : RecordDataItem, IRecordEntity
    {
        internal const string ClassElementName = "ATTRIBUTE";

        /// <summary>
        /// Initializes a new instance of the <see cref="AttributeItem"/> class.
        /// </summary>
        /// <param name="name">The name of the attribute.</param>
        /// <param name="value">The value of the attribute.</param>
        /// <param name="triggerEvents">Trigger events after replace data</param>
        public AttributeItem(string name, object value, bool triggerEvents)
        {
            Name = name;
            Value = value;
            TriggerEvents = triggerEvents;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="AttributeItem"/> class.
        /// </summary>
        /// <param name="name">The name of the attribute.</param>
        /// <param name="value">The value of the attribute.</param>
        public AttributeItem(string name, object value)
            : this(name, value, false)
        {
        }

        /// <summary>
        /// Reads an attribute either from an XML attribute of a row element (name and text value,
        /// the reader is not moved) or from an ATTRIBUTE element (the reader is left after it).
        /// </summary>
        internal AttributeItem(XmlReader reader)
        {
            if (reader.NodeType == XmlNodeType.Attribute)
            {
                Name = reader.Name;
                Value = reader.Value;
                return;
            }
            XmlReadingSupport.CheckElement(reader, ClassElementName);
            Name = reader.GetAttribute("NAME");
            ReadTriggerEvents(reader);
            // An element with no text or record content yields DBNull.Value.
            Value = XmlReadingSupport.ReadTextOrRecord(reader, DBNull.Value);
        }

        /// <summary>
        /// Gets or sets the name of the attribute.
        /// </summary>
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        private string _Name;

        /// <summary>
        /// Gets or sets the value of the attribute: a text, a value convertible to text, or a
        /// <see cref="DataRecord"/>.
        /// </summary>
        public object Value
        {
            get { return _Value; }
            set { _Value = value; }
        }
        private object _Value;

        /// <summary>
        /// Returns a value indicating the type of the data item.
        /// </summary>
        public override RecordDataItemType ItemType { get { return RecordDataItemType.Attribute; } }
        /// <summary>
        /// Gets the <see cref="RecordEntityType"/> that characterizes this instance.
        /// </summary>
        public RecordEntityType EntityType { get { return RecordEntityType.Attribute; } }

        internal override void WriteAsXmlElement(XmlWriter writer)
        {
            writer.WriteStartElement(ClassElementName);
            writer.WriteAttributeString("NAME", Name);
            WriteTriggerEvents(writer);
            ServiceGateWriter.WriteTextOrRecord(writer, Value);
            writer.WriteEndElement();
        }
    }

    #endregion public sealed class AttributeItem : RecordDataItem, IRecordEntity

    #region public sealed class AttributeItemList : ServiceGateList<AttributeItem>

    /// <summary>
    /// Represents a list of <see cref="AttributeItem"/> instances.
    /// </summary>
    public sealed class AttributeItemList : ServiceGateList<AttributeItem>
    {
        /// <summary>
        /// Creates a new instance.
        /// </summary>
        public AttributeItemList() { }

        /// <summary>
        /// Adds a new item to the collection.
        /// </summary>
        /// <param name="name">The name of the attribute.</param>
        /// <param name="value">The value of the attribute.</param>
        /// <param name="triggerEvents">Trigger events after replace data</param>
        public void Add(string name, object value, bool triggerEvents)
        {
            base.Add(new AttributeItem(name, value, triggerEvents));
        }
        /// <summary>
        /// Adds a new item to the collection.
        /// </summary>
        /// <param name="name">The name of the attribute.</param>
        /// <param name="value">The value of the attribute.</param>
        public void Add(string name, object value)
        {
            Add(name, value, false);
        }
        /// <summary>
        /// Returns the index of the first attribute with the name (compared case-insensitively),
        /// or -1 if there is none.
        /// </summary>
        /// <param name="name">The name of the attribute.</param>
        public int IndexOf(string name)
        {
            for (int i = 0; i < Count; i++)
                if (String.Equals(this[i].Name, name, StringComparison.InvariantCultureIgnoreCase))
                    return i;
            return -1;
        }
        /// <summary>
        /// Checks whether the list contains an attribute with the name.
        /// </summary>
        /// <param name="name">The name of the attribute.</param>
        public bool Contains(string name)
        {
            return IndexOf(name) > -1;
        }
        internal AttributeItem GetItemOrThrowException(string name)
        {
            int pos = IndexOf(name);
            if (pos == -1)
                throw ThrowHelper.ItemNotInCollection("Attribute", name);
            return this[pos];
        }
        /// <summary>
        /// Gets an attribute by its name; a missing attribute throws.
        /// </summary>
        /// <param name="name">The name of the attribute.</param>
        public AttributeItem this[string name]
        {
            get { return GetItemOrThrowException(name); }
        }
    }

    #endregion public sealed class AttributeItemList : ServiceGateList<AttributeItem>
}
