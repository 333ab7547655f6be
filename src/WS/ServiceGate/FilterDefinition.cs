using System;
using System.Xml;

namespace Velmetia.WS.ServiceGate
{
	/// <summary>
	/// Definition of filter.
	/// </summary>
    public sealed class FilterDefinition
    {
		/// <summary>
		/// Holds the name of class as it is serialized in XML message.
		/// </summary>
        internal const string ClassElementName = "definition";

		#region Members
		
		private int _ClassId;
		/// <summary>
		/// ClassId value.
		/// </summary>
		public int ClassId
		{
			get { return _ClassId; }
			set { _ClassId = value; }
		}

		private FilterEntityList _FilterEntities;
		/// <summary>
		/// FilterEntities value.
		/// </summary>
		public FilterEntityList FilterEntities
		{
			get { return _FilterEntities; }
			internal set { _FilterEntities = value; }
		}

		private FilterItemList _FilterItems = new FilterItemList();
		/// <summary>
		/// FilterItems value.
		/// </summary>
		public FilterItemList FilterItems
		{
			get { return _FilterItems; }
			internal set { _FilterItems = value; }
		}
        #endregion

        #region Methods

        /// <summary>
        /// Adds the FilterDefinition to xml writer.
        /// </summary>
        /// <param name="writer"></param>
        public void Write(XmlWriter writer)
        {
            // The element carries the classId attribute, then the entities list and then the items
            // list. Either list is left out when it is null.
            writer.WriteStartElement(ClassElementName);
            writer.WriteAttributeString("classId", XmlConvert.ToString(ClassId));
            if (FilterEntities != null) FilterEntities.Write(writer);
            if (FilterItems != null) FilterItems.Write(writer);
            writer.WriteEndElement();
        }

        #endregion Methods

        /// <summary>
        /// Reads a "definition" element. Its children may come in any order. Each child reader must
        /// leave the reader past its own element, or the depth loop below would never end.
        /// </summary>
        internal FilterDefinition(XmlReader reader)
        {
            XmlReadingSupport.CheckElement(reader, ClassElementName);
            ClassId = XmlGateConvert.ToInt32(reader.GetAttribute("classId"));
            if (XmlReadingSupport.MoveToFirstChildElement(reader))
            {
                int startDepth = reader.Depth;
                // The loop stops once the reader leaves the child depth, which is at the closing
                // tag of "definition". Any child other than "entities" or "items" goes to
                // ThrowHelper.UnexpectedElement.
                while (reader.Depth == startDepth)
                {
                    switch (reader.Name)
                    {
                        case "entities":
                            FilterEntities = new FilterEntityList(ClassId, reader);
                            break;
                        case "items":
                            FilterItems = new FilterItemList(reader);
                            break;
                        default:
                            ThrowHelper.UnexpectedElement(reader, "entities", "items");
                            break;
                    }
                }
                reader.ReadEndElement();
                // If "entities" was absent, this supplies a list built from ClassId, so entity
                // lookups by id still work. This runs only when the element had children. For an
                // empty "definition" element, FilterEntities stays null.
                if(FilterEntities == null)
                    FilterEntities = new FilterEntityList(ClassId);
            }
        }

        /// <summary>
        /// Constructor for a filter with the specified entity as root
        /// </summary>
        /// <param name="classId"></param>
        public FilterDefinition(int classId)
        {
            // The entity list is seeded from classId. The overloads without an entityId use entity
            // 0 and resolve their class through this list.
            ClassId = classId;
            FilterEntities = new FilterEntityList(classId);
        }

        /// <summary>
        /// Additional conditions can be set for any item from static lists of columns of the envolved classes.
        /// Meaning: Compare the column with a given Value.
        /// Unlike in the Class FilterItemList, all conditions will be chained with an 'AND'
        /// Adding conditions on records of the master class
        /// </summary>
        /// <param name="attributeName">attributeName</param>
        /// <param name="condition">condition</param>
        /// <returns></returns>
        public int AddConditionOnAttribute(string attributeName, FilterCondition condition)
        {
            return AddConditionOnAttribute(0, attributeName, RecordDataRowType.Master, condition);
        }

        /// <summary>
        /// Adding conditions on attribues of masters or details
        /// </summary>
        /// <param name="attributeName">attributeName</param>
        /// <param name="rowType">Source, Destination, Master or Detail</param>
        /// <param name="condition">condition</param>
        /// <returns></returns>
        public int AddConditionOnAttribute(string attributeName, RecordDataRowType rowType, FilterCondition condition)
        {
           return AddConditionOnAttribute(0, attributeName, rowType, condition);
        }

        /// <summary>
        /// Throws ArgumentException when entityId is not in FilterEntities. The attribute name is
        /// resolved against the class of that entity, not against ClassId.
        /// </summary>
        public int AddConditionOnAttribute(int entityId, string attributeName, RecordDataRowType rowType, FilterCondition condition)
        {
            int classId = _GetClassIdFromEntityId(entityId);
            AttributeIdentification identification = new AttributeIdentification(classId, attributeName, rowType);
            return _AddConditionOnDataItem(entityId, identification, condition);
        }

		/// <summary>
		/// This overload does no entity lookup, so an unknown entityId is not rejected here.
		/// </summary>
		public int AddConditionOnRelation(int entityId, int relationId, RelationItemSide relationSide, FilterCondition condition)
		{
			RelationIdentification relation = new RelationIdentification(relationId, relationSide);
			return _AddConditionOnDataItem(entityId, relation, condition);
		}

		public int AddConditionOnRelation(int relationId, RelationItemSide relationSide, FilterCondition condition)
		{
			return AddConditionOnRelation(0, relationId, relationSide, condition);
		}

		/// <summary>
		/// The static relation name is resolved against the class of the given entity. An unknown
		/// entityId throws ArgumentException.
		/// </summary>
		public int AddConditionOnRelation(int entityId, string staticRelationName, RecordDataRowType staticRelationRowType, FilterCondition condition)
		{
			int classId = _GetClassIdFromEntityId(entityId);

			RelationIdentification relation = new RelationIdentification(classId, staticRelationName, staticRelationRowType);
			return _AddConditionOnDataItem(entityId, relation, condition);
		}

        /// <summary>
        /// Returns the position of the entity in FilterEntities, which is not the same as its id.
        /// An id that is not found throws ArgumentException instead of returning -1.
        /// </summary>
        private int _GetEntityIndex(int entityId)
        {
            int index = FilterEntities.IndexOf(entityId);
            if(index == -1)
                throw new ArgumentException(string.Format("Invalid entityId '{0}'.", entityId), "entityId");
            return index;
        }

		/// <summary>
		/// Adding conditions related to relations to other classes
		/// staticRelationName ist the name of a StaticRelation
		/// Meaning: A record which must exist on the specified side
		/// </summary>
		/// <param name="staticRelationName">staticRelationName</param>
		/// <param name="condition">condition</param>
		/// <returns></returns>
		public int AddConditionOnRelation(string staticRelationName, FilterCondition condition)
		{
			return AddConditionOnRelation(0, staticRelationName, RecordDataRowType.Master, condition);
		}

        public int AddConditionOnRelation(string staticRelationName, RecordDataRowType staticRelationRowType, FilterCondition condition)
        {
            return AddConditionOnRelation(0, staticRelationName, staticRelationRowType, condition);
        }

		/// <summary>
		/// Returns the position that IndexOf reports for the new item just after it is added.
		/// Expression conditions pass a null dataItem because they are not bound to a column or
		/// relation.
		/// </summary>
		private int _AddConditionOnDataItem(int entityId, RecordDataItemIdentification dataItem, FilterCondition condition)
		{
		    FilterItem item = new FilterItem(entityId, dataItem, condition);
		    FilterItems.Add(item);
		    return FilterItems.IndexOf(item);
		}

        /// <summary>
        /// The expression is stored with the default language of ExpressionCondition, and no entity
        /// id check is made.
        /// </summary>
        public int AddExpressionCondition(int entityId, string expression)
        {
            return _AddConditionOnDataItem(entityId, null, new ExpressionCondition(expression));
        }

        public int AddExpressionCondition(int entityId, string expression, ExpressionConditionLanguage language)
        {
            return _AddConditionOnDataItem(entityId, null, new ExpressionCondition(expression, language));
        }

        public int AddExpressionCondition(string expression)
        {
            return AddExpressionCondition(0, expression);
        }

        public int AddExpressionCondition(string expression, ExpressionConditionLanguage language)
        {
            return AddExpressionCondition(0, expression, language);
        }

	    public int CreateFilterEntity(int classId, int relationId, RelationItemSide relationSide)
	    {
	        return CreateFilterEntity(0, classId, relationId, relationSide);
	    }

	    /// <summary>
	    /// The new id is one more than the largest id present. For example, if the largest id is 3,
	    /// the new entity gets 4. parentEntityId is passed through without being checked against
	    /// the list.
	    /// </summary>
	    public int CreateFilterEntity(int parentEntityId, int classId, int relationId, RelationItemSide relationSide)
	    {
	        int entityId = FilterEntities.GetMaximalEntityId() + 1;
	        FilterEntity entity = new FilterEntity(parentEntityId, entityId, classId, relationId, relationSide);
	        FilterEntities.Add(entity);
	        return entityId;
	    }

	    public int CreateFilterEntity(int classId, int staticRelationClassId, string staticRelationName, RecordDataRowType rowType)
	    {
	        return CreateFilterEntity(0, classId, staticRelationClassId, staticRelationName, rowType);
	    }

	    /// <summary>
	    /// Same id rule as the relation-id overload. The relation here is named by a static
	    /// relation on staticRelationClassId.
	    /// </summary>
	    public int CreateFilterEntity(int parentEntityId, int classId, int staticRelationClassId, string staticRelationName, RecordDataRowType rowType)
	    {
	        int entityId = FilterEntities.GetMaximalEntityId() + 1;
            FilterEntity entity = new FilterEntity(parentEntityId, entityId, classId, new RelationIdentification(staticRelationClassId, staticRelationName, rowType));
	        FilterEntities.Add(entity);
	        return entityId;
	    }

        private int _GetClassIdFromEntityId(int entityId)
	    {
	        int index = _GetEntityIndex(entityId);
	        return FilterEntities[index].ClassId;
	    }
    }


    /// <summary>
    /// Serialized as "items". The conditions in the list are written in the order they were added.
    /// </summary>
    public sealed class FilterItemList : ReadOnlyList<FilterItem>
	{
		/// <summary>
		/// Holds the name of class as it is serialized in XML message.
		/// </summary>
        internal const string ClassElementName = "items";

        private LogicalOperator _Operator = LogicalOperator.And;
        /// <summary>
        /// Operator that joins the conditions of the list. The lists of a <see cref="FilterDefinition"/>
        /// keep And; a <see cref="RowFilter"/> may join its conditions with Or.
        /// </summary>
        public LogicalOperator Operator
        {
            get { return _Operator; }
            internal set { _Operator = value; }
        }


        /// <summary>
        /// Write
        /// </summary>
        /// <param name="writer"></param>
        internal void Write(XmlWriter writer)
        {
            writer.WriteStartElement(ClassElementName);
            writer.WriteAttributeString("operator", XmlGateConvert.FromLogicalOperator(Operator));
            foreach (FilterItem filterItem in this)
                filterItem.Write(writer);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads "item" children until the depth changes. Any other child element throws. An empty
        /// "items" element gives an empty list.
        /// </summary>
        internal FilterItemList(XmlReader reader)
        {
            XmlReadingSupport.CheckElement(reader, ClassElementName);
            Operator = XmlGateConvert.ToLogicalOperator(reader.GetAttribute("operator"), LogicalOperator.And);
            if (XmlReadingSupport.MoveToFirstChildElement(reader))
            {
                int startDepth = reader.Depth;
                while (reader.Depth == startDepth)
                {
                    switch (reader.Name)
                    {
                        case "item":
                            Add(new FilterItem(reader));
                            break;
                        default:
                            ThrowHelper.UnexpectedElement(reader, "item");
                            break;
                    }
                }
                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// Create an empty list on the server side
        /// </summary>
        internal FilterItemList()
        {
        }
    }
    /// <summary>
    /// One condition of a filter, serialized as "item". It binds a <see cref="FilterCondition"/> to an
    /// attribute or relation (<see cref="DataItem"/>) of the entity <see cref="EntityId"/>. Expression
    /// conditions have no data item.
    /// </summary>
    public sealed class FilterItem
    {
		/// <summary>
		/// Holds the name of class as it is serialized in XML message.
		/// </summary>
        internal const string ClassElementName = "item";

        #region Members

        private int _EntityId;
        /// <summary>
        /// Id of the filter entity (see <see cref="FilterEntity"/>) the condition applies to; 0 is the root entity.
        /// </summary>
        public int EntityId
        {
            get { return _EntityId; }
            internal set { _EntityId = value; }
        }

        private RecordDataItemIdentification _DataItem;
        /// <summary>
        /// Attribute or relation the condition is set on, null for expression conditions.
        /// </summary>
        public RecordDataItemIdentification DataItem
        {
            get { return _DataItem; }
            internal set { _DataItem = value; }
        }

        private FilterCondition _Condition;
        /// <summary>
        /// The condition.
        /// </summary>
        public FilterCondition Condition
        {
            get { return _Condition; }
            internal set { _Condition = value; }
        }

        #endregion

        /// <summary>
        /// ctor
        /// </summary>
        internal FilterItem(int entityId, RecordDataItemIdentification dataItem, FilterCondition condition)
        {
            EntityId = entityId;
            DataItem = dataItem;
            Condition = condition;
        }

        /// <summary>
        /// Reads an "item" element: an optional "attribute" or "relation" child and the condition
        /// element. The reader is left past the item.
        /// </summary>
        internal FilterItem(XmlReader reader)
        {
            XmlReadingSupport.CheckElement(reader, ClassElementName);
            EntityId = XmlGateConvert.ToInt32(reader.GetAttribute("entityId"), 0);
            if (XmlReadingSupport.MoveToFirstChildElement(reader))
            {
                int startDepth = reader.Depth;
                while (reader.Depth == startDepth)
                {
                    switch (reader.Name)
                    {
                        case AttributeIdentification.ClassElementName:
                            DataItem = new AttributeIdentification(reader);
                            break;
                        case RelationIdentification.ClassElementName:
                            DataItem = new RelationIdentification(reader);
                            break;
                        default:
                            // Any other name must be a condition; CreateFromReader throws for others.
                            Condition = FilterCondition.CreateFromReader(reader);
                            break;
                    }
                }
                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// Write
        /// </summary>
        /// <param name="writer"></param>
        internal void Write(XmlWriter writer)
        {
            writer.WriteStartElement(ClassElementName);
            writer.WriteAttributeString("entityId", XmlConvert.ToString(EntityId));
            if (DataItem != null) DataItem.Write(writer);
            if (Condition != null) Condition.Write(writer);
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// A class joined into the filter, serialized as "entity". Each entity but the root is reached
    /// from its parent entity through <see cref="Relation"/>.
    /// </summary>
    public sealed class FilterEntity
    {
		/// <summary>
		/// Holds the name of class as it is serialized in XML message.
		/// </summary>
        internal const string ClassElementName = "entity";

        #region Members

        private int _ParentEntityId;
        /// <summary>
        /// Id of the entity this one is joined to; -1 for the root entity.
        /// </summary>
        public int ParentEntityId
        {
            get { return _ParentEntityId; }
            internal set { _ParentEntityId = value; }
        }

        private int _EntityId;
        /// <summary>
        /// Id of the entity, unique in the filter; the root entity has 0.
        /// </summary>
        public int EntityId
        {
            get { return _EntityId; }
            internal set { _EntityId = value; }
        }

        private int _ClassId;
        /// <summary>
        /// Class of the entity.
        /// </summary>
        public int ClassId
        {
            get { return _ClassId; }
            internal set { _ClassId = value; }
        }

        private RelationIdentification _Relation;
        /// <summary>
        /// Relation from the parent entity to this one; null for the root entity.
        /// </summary>
        public RelationIdentification Relation
        {
            get { return _Relation; }
            internal set { _Relation = value; }
        }

        #endregion

        /// <summary>
        /// Root entity of the class.
        /// </summary>
        internal FilterEntity(int classId)
        {
            ParentEntityId = -1;
            EntityId = 0;
            ClassId = classId;
        }

        /// <summary>
        /// Entity joined by a relation instance.
        /// </summary>
        internal FilterEntity(int parentEntityId, int entityId, int classId, int relationId, RelationItemSide relationSide)
            : this(parentEntityId, entityId, classId, new RelationIdentification(relationId, relationSide))
        {
        }

        /// <summary>
        /// Entity joined by the given relation.
        /// </summary>
        internal FilterEntity(int parentEntityId, int entityId, int classId, RelationIdentification relation)
        {
            ParentEntityId = parentEntityId;
            EntityId = entityId;
            ClassId = classId;
            Relation = relation;
        }

        /// <summary>
        /// Reads an "entity" element with its optional "relation" child.
        /// </summary>
        internal FilterEntity(XmlReader reader)
        {
            XmlReadingSupport.CheckElement(reader, ClassElementName);
            EntityId = XmlGateConvert.ToInt32(reader.GetAttribute("id"));
            ParentEntityId = XmlGateConvert.ToInt32(reader.GetAttribute("parentId"), -1);
            ClassId = XmlGateConvert.ToInt32(reader.GetAttribute("classId"));
            if (XmlReadingSupport.MoveToFirstChildElement(reader))
            {
                int startDepth = reader.Depth;
                while (reader.Depth == startDepth)
                {
                    switch (reader.Name)
                    {
                        case RelationIdentification.ClassElementName:
                            Relation = new RelationIdentification(reader);
                            break;
                        default:
                            ThrowHelper.UnexpectedElement(reader, RelationIdentification.ClassElementName);
                            break;
                    }
                }
                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// Write
        /// </summary>
        /// <param name="writer"></param>
        internal void Write(XmlWriter writer)
        {
            writer.WriteStartElement(ClassElementName);
            writer.WriteAttributeString("id", XmlConvert.ToString(EntityId));
            writer.WriteAttributeString("parentId", XmlConvert.ToString(ParentEntityId));
            writer.WriteAttributeString("classId", XmlConvert.ToString(ClassId));
            if (Relation != null) Relation.Write(writer);
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Serialized as "entities". The first entity is always the root entity of the filter's class; it
    /// is not written, since the reader seeds it again from the class id of the definition.
    /// </summary>
    public sealed class FilterEntityList : ReadOnlyList<FilterEntity>
    {
		/// <summary>
		/// Holds the name of class as it is serialized in XML message.
		/// </summary>
        internal const string ClassElementName = "entities";

        /// <summary>
        /// Creates the list with the root entity of <paramref name="classId"/>.
        /// </summary>
        internal FilterEntityList(int classId)
            : base(new FilterEntity(classId))
        {
        }

        /// <summary>
        /// Reads "entity" children after the root entity of <paramref name="classId"/>. Any other child
        /// element throws.
        /// </summary>
        internal FilterEntityList(int classId, XmlReader reader)
            : this(classId)
        {
            XmlReadingSupport.CheckElement(reader, ClassElementName);
            if (XmlReadingSupport.MoveToFirstChildElement(reader))
            {
                int startDepth = reader.Depth;
                while (reader.Depth == startDepth)
                {
                    switch (reader.Name)
                    {
                        case FilterEntity.ClassElementName:
                            Add(new FilterEntity(reader));
                            break;
                        default:
                            ThrowHelper.UnexpectedElement(reader, FilterEntity.ClassElementName);
                            break;
                    }
                }
                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// Returns the position of the entity with the given id, or -1.
        /// </summary>
        public int IndexOf(int entityId)
        {
            for (int i = 0; i < Count; i++)
                if (this[i].EntityId == entityId) return i;
            return -1;
        }

        /// <summary>
        /// Returns the largest entity id in the list.
        /// </summary>
        public int GetMaximalEntityId()
        {
            int max = 0;
            foreach (FilterEntity entity in this)
                if (entity.EntityId > max) max = entity.EntityId;
            return max;
        }

        /// <summary>
        /// Write
        /// </summary>
        /// <param name="writer"></param>
        internal void Write(XmlWriter writer)
        {
            writer.WriteStartElement(ClassElementName);
            for (int i = 1; i < Count; i++)
                this[i].Write(writer);
            writer.WriteEndElement();
        }
    }
    /// <summary>
    /// A date and time together with a FilterDateTimeType. ToString and CreateFromXmlString use the
    /// same "dateTime" element with a "type" attribute.
    /// </summary>
    public sealed class FilterDateTime : IFormattable
    {
		/// <summary>
		/// Holds the name of class as it is serialized in XML message.
		/// </summary>
        internal const string ClassElementName = "dateTime";
        /// <summary>
        /// Date and time.
        /// </summary>
        public readonly DateTime DateTime;
        /// <summary>
        /// Type of date and time.
        /// </summary>
        public readonly FilterDateTimeType Type;

        #region .ctors
        public FilterDateTime(DateTime dateTime, FilterDateTimeType type)
        {
            DateTime = dateTime;
            Type = type;
        }
        #endregion

        #region .ctors internal
        /// <summary>
        /// Type defaults to DateTime when the "type" attribute is missing or empty. An unknown name
        /// makes Enum.Parse throw.
        /// </summary>
        public FilterDateTime(XmlReader reader)
        {
            XmlReadingSupport.CheckElement(reader, ClassElementName);
            //	default values
            FilterDateTimeType type = FilterDateTimeType.DateTime;
            // Attributes
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                 {
                    string val = reader.Value;
                    switch (reader.Name)
                    {
                        case "type":
                            if (!String.IsNullOrEmpty(val))
                            {
                                type = (FilterDateTimeType)Enum.Parse(typeof(FilterDateTimeType), val);
                            }
                            break;
                     }
                }
                // The reader has to be moved back from the attributes to the element before it can
                // step into the content.
                reader.MoveToElement();
            }
            XmlReadingSupport.MoveToFirstChildElement(reader);
            DateTime = DateTime.Parse(reader.Value);
            Type = type;
        }
        #endregion

        /// <summary>
        /// Parses the text that ToString produces. For null or empty input, and for any parse
        /// failure, it returns null when ignoreErrors is true and throws ArgumentException
        /// otherwise. The parse exception is kept as the inner exception.
        /// </summary>
        public static FilterDateTime CreateFromXmlString(string stringValue, bool ignoreErrors)
        {
            if (String.IsNullOrEmpty(stringValue))
            {
                if (ignoreErrors) return null;
                throw new ArgumentException("DateTime string value cannot be String.Empty or null.");
            }
            FilterDateTime filterDateTime;
            try
            {
                System.Xml.Linq.XElement xml = System.Xml.Linq.XElement.Parse(stringValue);
                // The explicit XElement-to-DateTime conversion reads the element text in XML date
                // format, not in a culture format.
                DateTime dateTime = (DateTime)xml;
                FilterDateTimeType type = FilterDateTimeType.DateTime;
                foreach (System.Xml.Linq.XAttribute attr in xml.Attributes())
                    if (attr.Name == "type")
                    {
                        type = (FilterDateTimeType)Enum.Parse(typeof(FilterDateTimeType), attr.Value);
                        break;
                    }
                filterDateTime = new FilterDateTime(dateTime, type);
            }
            catch(Exception e)
            {
                if (ignoreErrors) return null;
                throw new ArgumentException("DateTime string cantains invalid value: " + stringValue, e);
            }
            return filterDateTime;
        }

        public override string ToString()
        {
            // The result is an XML element string, not a plain date. CreateFromXmlString reads it
            // back.
            System.Xml.Linq.XElement element = new System.Xml.Linq.XElement(ClassElementName, DateTime, new System.Xml.Linq.XAttribute(System.Xml.Linq.XName.Get("type"), Type.ToString()));
            return element.ToString();
        }
        /// <summary>
        /// The format and provider are ignored, and the same XML string is returned as from
        /// ToString().
        /// </summary>
        public string ToString(string format, IFormatProvider formatProvider)
        {
            return ToString();
        }
    }

    public abstract class FilterCondition
    {
        public abstract FilterConditionType ConditionType { get; }

        public abstract void Write(System.Xml.XmlWriter writer);

        /// <summary>
        /// Chooses the condition type from the name of the current element. These names must match
        /// the ClassElementName constants. Any other name throws InvalidOperationException.
        /// </summary>
        internal static FilterCondition CreateFromReader(XmlReader reader)
        {
            switch (reader.Name)
            {
                case CompareCondition.ClassElementName:
                    return new CompareCondition(reader);
                case ExpressionCondition.ClassElementName:
                    return new ExpressionCondition(reader);
                case LikeCondition.ClassElementName:
                    return new LikeCondition(reader);
                case RangeCondition.ClassElementName:
                    return new RangeCondition(reader);
                case RequiredFieldCondition.ClassElementName:
                    return new RequiredFieldCondition(reader);
                default:
                    throw new InvalidOperationException(string.Format("Invalid condition type '{0}'", reader.Name));
            }
        }
    }

    public sealed class CompareCondition : FilterCondition
    {
		/// <summary>
		/// Holds the name of class as it is serialized in XML message.
		/// </summary>
        internal const string ClassElementName = "compareCondition";

        #region Members

        public override FilterConditionType ConditionType { get { return FilterConditionType.Compare; } }

        private CompareOperator _Operator;
        /// <summary>
        /// comparison operator
        /// </summary>
        public CompareOperator Operator
        {
            get { return _Operator; }
            set { _Operator = value; }
        }

        private object _ValueToCompare;
        /// <summary>
        /// Value to compare
        /// </summary>
        public object ValueToCompare
        {
            get { return _ValueToCompare; }
            set { _ValueToCompare = value; }
        }

        #endregion

        #region Methods

        public override void Write(System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement(ClassElementName);
            // The operator is written as its enum name with the first letter lowered. The
            // XmlGateConvert readers must accept that form.
            writer.WriteAttributeString("operator", Strings.FirstCharToLower(Operator.ToString()));
            writer.WriteStartElement("valueToCompare");
            // A DataRecord is written as nested XML inside valueToCompare. Any other value is
            // written as text through XmlGateConvert.
            if(ValueToCompare is DataRecord)
                (ValueToCompare as DataRecord).Write(writer); 
            else
                writer.WriteString(XmlGateConvert.ToString(ValueToCompare));
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        #endregion

        /// <summary>
        /// parameterless ctor for Generic Types in FilterItem
        /// </summary>
        public CompareCondition()
        {
        }

        internal CompareCondition(XmlReader reader)
        {
            Operator = XmlGateConvert.ToCompareOperator(reader.GetAttribute("operator"));
            if (XmlReadingSupport.MoveToFirstChildElement(reader))
            {
                XmlReadingSupport.CheckElement(reader, "valueToCompare");
                // DBNull.Value is passed as the default to ReadTextOrRecord, so it is what an
                // empty value element stands for.
                ValueToCompare = XmlReadingSupport.ReadTextOrRecord(reader, DBNull.Value);
                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="compareOperator"></param>
        /// <param name="valueToCompare"></param>
        public CompareCondition(CompareOperator compareOperator, object valueToCompare)
        {
            Operator = compareOperator;
            ValueToCompare = valueToCompare;
        }
    }

    public sealed class RangeCondition : FilterCondition
    {
		/// <summary>
		/// Holds the name of class as it is serialized in XML message.
		/// </summary>
        internal const string ClassElementName = "rangeCondition";

        #region Members

        public override FilterConditionType ConditionType { get { return FilterConditionType.Range; } }

        private object _MinValue;
        /// <summary>
        /// Minimal value
        /// </summary>
        public object MinValue
        {
            get { return _MinValue; }
            set { _MinValue = value; }
        }

        private object _MaxValue;
        /// <summary>
        /// Maximal value
        /// </summary>
        public object MaxValue
        {
            get { return _MaxValue; }
            set { _MaxValue = value; }
        }

        private RangeOperator _Operator;
        /// <summary>
        /// Operator
        /// </summary>
        public RangeOperator Operator
        {
            get { return _Operator; }
            set { _Operator = value; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="minimumValue">MinValue</param>
        /// <param name="maximumValue">MaxValue</param>
        public RangeCondition(object minimumValue, object maximumValue)
            : this(RangeOperator.Between, minimumValue, maximumValue)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="rangeOperator">Operator</param>
        /// <param name="minimumValue">MinValue</param>
        /// <param name="maximumValue">MaxValue</param>
        public RangeCondition(RangeOperator rangeOperator, object minimumValue, object maximumValue)
        {
            _Operator = rangeOperator;
            _MinValue = minimumValue;
            _MaxValue = maximumValue;
        }

        /// <summary>
        /// minValue and maxValue may come in either order. A missing or empty one leaves its property null.
        /// Any other child element throws.
        /// </summary>
        internal RangeCondition(XmlReader reader)
        {
            Operator = XmlGateConvert.ToRangeOperator(reader.GetAttribute("operator"));
            if (XmlReadingSupport.MoveToFirstChildElement(reader))
            {
                int startDepth = reader.Depth;
                while (reader.Depth == startDepth)
                {
                    switch (reader.Name)
                    {
                        case "minValue":
                            MinValue = XmlReadingSupport.ReadText(reader, null);
                            break;
                        case "maxValue":
                            MaxValue = XmlReadingSupport.ReadText(reader, null);
                            break;
                        default:
                            ThrowHelper.UnexpectedElement(reader, "minValue", "maxValue");
                            break;
                    }
                }
                reader.ReadEndElement();
            }
        }
        #endregion

        /// <summary>
        /// Both bounds are always written, even when one of them is null.
        /// </summary>
        public override void Write(System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement(ClassElementName);
            writer.WriteAttributeString("operator", Strings.FirstCharToLower(Operator.ToString()));
            writer.WriteStartElement("minValue");
            writer.WriteString(XmlGateConvert.ToString(MinValue));
            writer.WriteEndElement();
            writer.WriteStartElement("maxValue");
            writer.WriteString(XmlGateConvert.ToString(MaxValue));
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
    }

    public sealed class LikeCondition : FilterCondition
    {
		/// <summary>
		/// Holds the name of class as it is serialized in XML message.
		/// </summary>
        internal const string ClassElementName = "likeCondition";

        private LikeOperator _Operator;
        public override FilterConditionType ConditionType { get { return FilterConditionType.Like; } }
        /// <summary>
        /// Operator
        /// </summary>
        public LikeOperator Operator
        {
            get { return _Operator; }
            set { _Operator = value; }
        }

        public override void Write(System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement(ClassElementName);
            writer.WriteAttributeString("operator", Strings.FirstCharToLower(Operator.ToString()));
            writer.WriteStartElement("value");
            writer.WriteString(Value);
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        private string _Value;
        /// <summary>
        /// Text.
        /// </summary>
        public string Value
        {
            get { return _Value; }
            set { _Value = value; }
        }

        public LikeCondition()
        {
        }

        /// <summary>
        /// The value is read from a single "value" child. When the element has no children, Value
        /// stays null.
        /// </summary>
        internal LikeCondition(XmlReader reader)
        {
            Operator = XmlGateConvert.ToLikeOperator(reader.GetAttribute("operator"));
            if (XmlReadingSupport.MoveToFirstChildElement(reader))
            {
                XmlReadingSupport.CheckElement(reader, "value");
                Value = XmlReadingSupport.ReadText(reader);
                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="likeOperator">Operator</param>
        /// <param name="value">Text</param>
        public LikeCondition(LikeOperator likeOperator, string value)
        {
            Operator = likeOperator;
            Value = value;
        }
    }

    public sealed class RequiredFieldCondition : FilterCondition
    {
		/// <summary>
		/// Holds the name of class as it is serialized in XML message.
		/// </summary>
        internal const string ClassElementName = "requiredFieldCondition";

        private RequiredFieldOperator _Operator;
        public override FilterConditionType ConditionType { get { return FilterConditionType.RequiredField; } }
        /// <summary>
        /// Operator.
        /// </summary>
        public RequiredFieldOperator Operator
        {
            get { return _Operator; }
            set { _Operator = value; }
        }

        public override void Write(System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement(ClassElementName);
            writer.WriteAttributeString("operator", Strings.FirstCharToLower(Operator.ToString()));
            writer.WriteEndElement();
        }

        /// <summary>
        /// With no argument given, the operator defaults to NotNull.
        /// </summary>
        public RequiredFieldCondition()
            : this(RequiredFieldOperator.NotNull)
        {
        }
        public RequiredFieldCondition(RequiredFieldOperator requirementType)
        {
            Operator = requirementType;
        }
        /// <summary>
        /// Only the operator attribute is read. Whatever content the element has is skipped.
        /// </summary>
        internal RequiredFieldCondition(XmlReader reader)
        {
            Operator = XmlGateConvert.ToRequiredFieldOperator(reader.GetAttribute("operator"));
            XmlReadingSupport.SkipCurrentElement(reader);
        }
    }

    public sealed class ExpressionCondition : FilterCondition
    {
		/// <summary>
		/// Holds the name of class as it is serialized in XML message.
		/// </summary>
        internal const string ClassElementName = "expressionCondition";

        #region Members

        /// <summary>
        /// Expression for filtering.
        /// </summary>
        public string Expression
        {
            get { return _Expression; }
            set { _Expression = value; }
        }

        /// <summary>
        /// Language
        /// </summary>
        public ExpressionConditionLanguage Language
        {
            get { return _language; }
            set { _language = value; }
        }

        public override FilterConditionType ConditionType { get { return FilterConditionType.Expression; } }

        public override void Write(System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement(ClassElementName);
            writer.WriteAttributeString("language", Strings.FirstCharToLower(Language.ToString()));
            writer.WriteStartElement("expression");
            writer.WriteString(Expression);
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        private string _Expression;

        /// <summary>
        /// MsSql is the default. On read it is replaced only when the element has attributes.
        /// </summary>
        private ExpressionConditionLanguage _language = ExpressionConditionLanguage.MsSql;

    #endregion

        #region Constructors

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="expression"></param>
        public ExpressionCondition(string expression)
        {
            Expression = expression;
        }

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="expression"></param>
        /// <param name="language"></param>
        public ExpressionCondition(string expression, ExpressionConditionLanguage language)
        {
            Expression = expression;
            Language = language;
        }
        internal ExpressionCondition(XmlReader reader)
        {
            // Without attributes, the default language is kept. With attributes but no "language"
            // attribute, the converter is handed null.
            if (reader.HasAttributes)
                Language = XmlGateConvert.ToExpressionConditionLanguage(reader.GetAttribute("language"));
            if (XmlReadingSupport.MoveToFirstChildElement(reader))
            {
                XmlReadingSupport.CheckElement(reader, "expression");
                Expression = XmlReadingSupport.ReadText(reader);
                reader.ReadEndElement();
            }
        }
        #endregion
    }


}
