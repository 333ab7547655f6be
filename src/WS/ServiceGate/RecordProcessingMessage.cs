using System.Xml;

namespace Velmetia.WS.ServiceGate
{
	/// <summary>
    /// Represents the list of messages collected during
    /// execution of a Load or Save operation.
    /// </summary>
	public sealed class RecordProcessingMessages
	{
        #region Xml constants

        /// <summary>
        /// Root element written by Write. The XmlReader constructor does not check this name, so
        /// the caller must already have the reader on it.
        /// </summary>
        internal const string ClassElementName = "RECORDPROCESSINGMESSAGES";

        #endregion Xml constants

		#region Members
		
		/// <summary>
		/// The list containing any messages relating the process
		/// of instance data of the service gate request,
		/// such as error messages triggered while saving instance data rows.
        /// This list is populated by both Load and Save operations. It is supplied empty by Save operations.
		/// </summary>
		public InstanceProcessingMessageList InstanceProcessingMessageList = new InstanceProcessingMessageList();

		/// <summary>
		/// The list containing any messages relating the process
		/// of record rules of the service gate request, such as error messages
        /// triggered on Database level while saving instance data rows.
        /// This list is populated by both Load and Save operations. It is supplied empty by Save operations.
		/// </summary>
		public RecordRulesProcessingMessageList RecordRulesProcessingMessageList = new RecordRulesProcessingMessageList();

		#endregion

		#region Constructors

        /// <summary>
        /// Initializes the new instance.
        /// </summary>
		public RecordProcessingMessages()
		{
		}

        /// <summary>
        /// Initializes the list of messages from xml.
        /// </summary>
        public RecordProcessingMessages(XmlReader reader)
		{
			// Children are read while the reader stays at the depth of the first child. Each
			// branch must leave the reader past the element it handled, on the next sibling or the
			// closing tag. Otherwise the depth never changes and the loop does not end.
			if (XmlReadingSupport.MoveToFirstChildElement(reader))
			{
				int level = reader.Depth;
				while (reader.Depth == level)
				{
					switch (reader.Name)
					{
						case InstanceProcessingMessageList.ClassElementName:
							// Replaces the empty list set by the field initializer. An absent
							// element leaves that empty list in place.
							InstanceProcessingMessageList = new InstanceProcessingMessageList(reader);
							break;

						case RecordRulesProcessingMessageList.ClassElementName:
							RecordRulesProcessingMessageList =
								new RecordRulesProcessingMessageList(reader);
							break;
						
						default:
                            ThrowHelper.UnexpectedElement(reader, new string[] { "headerStyle", "bodyStyle" });
							break;	
						}					
				}

				// Consumes the closing tag of the container. It runs only when the container had
				// child elements.
				reader.ReadEndElement();
			}
		}
		#endregion

		#region Methods

		/// <summary>
		/// Stores the list of messages within XML.
		/// </summary>
		public void Write(XmlWriter writer)
		{
			writer.WriteStartElement(ClassElementName);

			// Null and empty lists are both left out. On reading, a left-out list stays the
			// initializer's empty list, so a null list comes back as an empty one.
			if (this.InstanceProcessingMessageList != null 
				&& this.InstanceProcessingMessageList.Count > 0)
				this.InstanceProcessingMessageList.Write(writer);
			
			if (this.RecordRulesProcessingMessageList != null 
				&& this.RecordRulesProcessingMessageList.Count > 0)
				this.RecordRulesProcessingMessageList.Write(writer);
			
			writer.WriteEndElement();
		}
		#endregion
	}

	#region object: InstanceProcessingMessageList
	/// <summary>
    /// A list of <see cref="InstanceProcessingMessage"/>.
	/// </summary>
	public sealed class InstanceProcessingMessageList : ServiceGateList<InstanceProcessingMessage>
	{
        internal const string ClassElementName = "INSTANCEPROCESSINGMESSAGES";

		/// <summary>
		/// Stores the list of messages relating the process
		/// of instance data rows within XML.
		/// </summary>
		public void Write(XmlWriter writer)
		{
            this.Write(writer, ClassElementName);
		}

        /// <summary>
        /// Stores the list of messages within XML.
        /// </summary>
        public void Write(XmlWriter writer, string classElementName)
        {
            // A null or empty name writes the messages without a wrapping element, so a caller can
            // nest them in its own element. The two-argument constructor cannot read such output,
            // because it requires the wrapper.
            if (!string.IsNullOrEmpty(classElementName)) writer.WriteStartElement(classElementName);
            // The loop variable is typed as InstanceProcessingMessage, so the hiding Write of that
            // class runs and rowNumber is written.
            foreach (InstanceProcessingMessage message in this) message.Write(writer);
            if (!string.IsNullOrEmpty(classElementName)) writer.WriteEndElement();
        }

		/// <summary>
		/// Initializes the new instance.
		/// </summary>
		public InstanceProcessingMessageList() : base() {}

		/// <summary>
		/// Initializes the list of messages relating the process
		/// of instance data rows from xml.
		/// </summary>
		internal InstanceProcessingMessageList(XmlReader reader)
		{
			// This overload does not check the element name. RecordProcessingMessages calls it
			// after matching the name in its switch.
			if (XmlReadingSupport.MoveToFirstChildElement(reader))
			{
				int level = reader.Depth;
				while (reader.Depth == level)
				{
					switch (reader.Name)
					{
						case "INSTANCEPROCESSINGMESSAGE":
							this.Add(new InstanceProcessingMessage(reader));
							break;
						default:
                            ThrowHelper.UnexpectedElement(reader, new string[] { "column" });
							break;
					}
				}

				reader.ReadEndElement();
			}
		}

		/// <summary>
		/// Initializes the list of messages relating the process
		/// of instance data rows from xml.
		/// </summary>
        public InstanceProcessingMessageList(XmlReader reader, string classElementName)
		{
			// Unlike the internal overload, this one verifies the wrapper name first. The name
			// must match the one passed to the two-argument Write.
			XmlReadingSupport.CheckElement(reader, classElementName);
			if (XmlReadingSupport.MoveToFirstChildElement(reader))
			{
				int level = reader.Depth;
				while (reader.Depth == level)
				{
					switch (reader.Name)
					{
						case "INSTANCEPROCESSINGMESSAGE":
							this.Add(new InstanceProcessingMessage(reader));
							break;
						default:
                            ThrowHelper.UnexpectedElement(reader, new string[] { "RECORD" });
							break;
					}
				}

				reader.ReadEndElement();
			}
		}
	}

	/// <summary>
    /// Represents one message collected during
    /// execution of a Load or Save operation for instance records, i.e. the processing of a specific class.
    /// This message will have a <see cref="RecordProcessingMessage.Record"/> object instance set.
	/// </summary>
	public sealed class InstanceProcessingMessage : RecordProcessingMessage
	{

        #region Constructors

        /// <summary>
        /// Initializes the new instance.
        /// </summary>
        public InstanceProcessingMessage() : base()
        {
            // The base constructor leaves the generic element name in the inherited field. Setting
            // it here makes the base Write emit this class's name.
            base.ClassElementName = InstanceProcessingMessage.ClassElementName;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Initializes the message from xml.
        /// </summary>
        public InstanceProcessingMessage(XmlReader reader)
        {
            // This constructor does not chain to the base XmlReader constructor, so every
            // attribute is read here.
            base.ClassElementName = InstanceProcessingMessage.ClassElementName;
            // Inside this class ClassElementName resolves to the static field below, which hides
            // the inherited instance field.
            XmlReadingSupport.CheckElement(reader, ClassElementName);

            // Attributes are read while the reader is still on the element. Moving to the first
            // child leaves them behind.
            this.CallStack = XmlGateConvert.ToString(reader.GetAttribute("callStack"));
            this.Message = XmlGateConvert.ToString(reader.GetAttribute("message"));
            this.MessageSource = XmlGateConvert.ToString(reader.GetAttribute("messageSource"));
            this.Severity = XmlGateConvert.ToRecordProcessingMessageType(reader.GetAttribute("severity"));
            this.RowNumber = XmlGateConvert.ToNullableInt32(reader.GetAttribute("rowNumber"));

            if (XmlReadingSupport.MoveToFirstChildElement(reader))
            {
                int level = reader.Depth;
                while (reader.Depth == level)
                {
                    switch (reader.Name)
                    {

                        // A later RECORD child replaces an earlier one, so only the last is kept.
                        case "RECORD": // In Record.ClassElementName;
                            this.Record = new DataRecord(reader);
                            break;

                        case ClassModelPropertyInfo.ClassElementName:
                            this.Property = new ClassModelPropertyInfo(reader);
                            break;

                    }
                }

                reader.ReadEndElement();
            }
        }

        #endregion Constructors

        /// <summary>
        /// Writes the message within XML.
        /// </summary>
        internal new void Write(XmlWriter writer)
        {
            // This Write hides the base Write rather than overriding it. Called through a
            // RecordProcessingMessage reference, the base version runs instead. It still writes
            // this class's element name, taken from the inherited field, but leaves out rowNumber.
            writer.WriteStartElement(ClassElementName);

            writer.WriteAttributeString("callStack", XmlGateConvert.ToString(this.CallStack));
            writer.WriteAttributeString("message", XmlGateConvert.ToString(this.Message));
            writer.WriteAttributeString("messageSource", XmlGateConvert.ToString(this.MessageSource));
            writer.WriteAttributeString("severity", XmlGateConvert.ToString(this.Severity));
            writer.WriteAttributeString("rowNumber", XmlGateConvert.ToString(this.RowNumber));

            if (this.Record != null) this.Record.Write(writer);
            if (this.Property != null) this.Property.Write(writer);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Static, not const, and it hides the base instance field. The constructors copy it into
        /// that field.
        /// </summary>
        internal static new string ClassElementName = "INSTANCEPROCESSINGMESSAGE";

        private int? _RowNumber;

        /// <summary>
        /// An optional row number of the <see cref="RecordProcessingMessage.Record"/>.
        /// </summary>
        public int? RowNumber
        {
            get { return this._RowNumber; }
            set { this._RowNumber = value; }
        }
	}
	#endregion

	#region object: RecordRulesProcessingMessageList
	/// <summary>
    /// A list of <see cref="RecordRulesProcessingMessage"/>.
	/// </summary>
	public sealed class RecordRulesProcessingMessageList : ServiceGateList<RecordRulesProcessingMessage>
	{
        internal const string ClassElementName = "RECORDRULESPROCESSINGMESSAGES";

		/// <summary>
		/// Stores the list of messages relating the process
        /// of record rules within XML.
		/// </summary>
		public void Write(XmlWriter writer)
		{
            this.Write(writer, ClassElementName);
		}

        /// <summary>
        /// Stores the list of messages within XML.
        /// </summary>
        public void Write(XmlWriter writer, string classElementName)
        {
            if (!string.IsNullOrEmpty(classElementName)) writer.WriteStartElement(classElementName);
            // The loop variable is typed as RecordRulesProcessingMessage, so the hiding Write of
            // that class runs and writes recordRuleNumber and rowNumber.
            foreach (RecordRulesProcessingMessage message in this) message.Write(writer);
            if (!string.IsNullOrEmpty(classElementName)) writer.WriteEndElement();
        }

		/// <summary>
		/// Initializes the new instance.
		/// </summary>
		public RecordRulesProcessingMessageList() : base() {}

		/// <summary>
		/// Initializes the list of messages relating the process
        /// of record rules within XML.
		/// </summary>
		internal RecordRulesProcessingMessageList(XmlReader reader)
		{
			// No name check here. RecordProcessingMessages matches the name in its switch before
			// calling.
			if (XmlReadingSupport.MoveToFirstChildElement(reader))
			{
				int level = reader.Depth;
				while (reader.Depth == level)
				{
					switch (reader.Name)
					{
                        case "RECORDRULESPROCESSINGMESSAGE":
                            this.Add(new RecordRulesProcessingMessage(reader));
							break;

						default:
                            ThrowHelper.UnexpectedElement(reader, new string[] { "column" });
							break;
					}
				}

				reader.ReadEndElement();
			}
		}

		/// <summary>
		/// Initializes the list of messages relating the process
		/// of record rules from xml.
		/// </summary>
        public RecordRulesProcessingMessageList(XmlReader reader, string classElementName)
		{
			// Checks the caller-supplied wrapper name first. It pairs with the two-argument Write.
			XmlReadingSupport.CheckElement(reader, classElementName);
			if (XmlReadingSupport.MoveToFirstChildElement(reader))
			{
				int level = reader.Depth;
				while (reader.Depth == level)
				{
					switch (reader.Name)
					{
                        case "RECORDRULESPROCESSINGMESSAGE":
                            this.Add(new RecordRulesProcessingMessage(reader));
							break;
						default:
                            ThrowHelper.UnexpectedElement(reader, new string[] { "RECORD" });
							break;
					}
				}

				reader.ReadEndElement();
			}
		}
	}

	/// <summary>
    /// Represents one message collected during
    /// execution of a Save operation for record RECORD RULES, possibly with no instance specific record assigned in the message.
	/// </summary>
	public sealed class RecordRulesProcessingMessage : RecordProcessingMessage
	{
        #region Constructors

        /// <summary>
        /// Initializes the new instance.
        /// </summary>
		public RecordRulesProcessingMessage() : base()
        {
            // The inherited field is switched to this class's element name, so the base Write
            // emits the right name.
            base.ClassElementName = RecordRulesProcessingMessage.ClassElementName;
        }

        /// <summary>
        /// Initializes the message from xml.
        /// </summary>
        public RecordRulesProcessingMessage(XmlReader reader)
        {
            base.ClassElementName = RecordRulesProcessingMessage.ClassElementName;
            // Resolves to this class's static name, which hides the inherited field.
            XmlReadingSupport.CheckElement(reader, ClassElementName);

            this.CallStack = XmlGateConvert.ToString(reader.GetAttribute("callStack"));
            this.Message = XmlGateConvert.ToString(reader.GetAttribute("message"));
            this.MessageSource = XmlGateConvert.ToString(reader.GetAttribute("messageSource"));
            // recordRuleNumber is read as a plain int and rowNumber as a nullable one.
            this.RecordRuleNumber = XmlGateConvert.ToInt32(reader.GetAttribute("recordRuleNumber"));
            this.RowNumber = XmlGateConvert.ToNullableInt32(reader.GetAttribute("rowNumber"));
            this.Severity = XmlGateConvert.ToRecordProcessingMessageType(reader.GetAttribute("severity"));

            if (XmlReadingSupport.MoveToFirstChildElement(reader))
            {
                int level = reader.Depth;
                while (reader.Depth == level)
                {
                    switch (reader.Name)
                    {

                        case "RECORD": // In Record.ClassElementName;
                            this.Record = new DataRecord(reader);
                            break;

                        case ClassModelPropertyInfo.ClassElementName:
                            this.Property = new ClassModelPropertyInfo(reader);
                            break;

                    }
                }

                reader.ReadEndElement();
            }
		}
		#endregion

        #region Methods
        /// <summary>
        /// Writes the message within XML.
        /// </summary>
        internal new void Write(XmlWriter writer)
        {
            // This Write hides the base Write. Through a base-typed reference, rowNumber and
            // recordRuleNumber are not written.
            writer.WriteStartElement(ClassElementName);

            writer.WriteAttributeString("callStack", XmlGateConvert.ToString(this.CallStack));
            writer.WriteAttributeString("message", XmlGateConvert.ToString(this.Message));
            writer.WriteAttributeString("messageSource", XmlGateConvert.ToString(this.MessageSource));
            writer.WriteAttributeString("severity", XmlGateConvert.ToString(this.Severity));
            writer.WriteAttributeString("rowNumber", XmlGateConvert.ToString(this.RowNumber));
            writer.WriteAttributeString("recordRuleNumber", XmlGateConvert.ToString(this.RecordRuleNumber));

            if (this.Record != null) this.Record.Write(writer);
            if (this.Property != null) this.Property.Write(writer);

            writer.WriteEndElement();
        }
        #endregion

        /// <summary>
        /// Static and hiding the base instance field, as in the instance message class. The
        /// constructors copy it into that field.
        /// </summary>
        internal static new string ClassElementName = "RECORDRULESPROCESSINGMESSAGE";

        #region new
        private int _RecordRuleNumber;
        private int? _RowNumber;

        /// <summary>
        /// gets/sets the record rule number.
        /// </summary>
        public int RecordRuleNumber
        {
            get { return this._RecordRuleNumber; }
            set { this._RecordRuleNumber = value; }
        }

		/// <summary>
		/// gets/sets an optional row number of the messages source
		/// in case it was triggered while executing an instance save action.
		/// </summary>
		public int? RowNumber
		{
			get { return this._RowNumber; }
			set { this._RowNumber = value; }
		}
		#endregion new
	}
	#endregion

    /// <summary>
    /// Represents one processing message in 
    /// association with a data record.
    /// </summary>
    public class RecordProcessingMessage
    {
        #region Constructors

        /// <summary>
        /// Initializes the new instance.
        /// </summary>
        public RecordProcessingMessage()
        {
        }

        /// <summary>
        /// Initializes the message from xml.
        /// </summary>
        public RecordProcessingMessage(XmlReader reader)
        {
            // Field initializers run before this body, so the check uses the generic name. The
            // subclasses shown never chain to this constructor; they read their attributes
            // themselves.
            XmlReadingSupport.CheckElement(reader, ClassElementName);

            this.CallStack = XmlGateConvert.ToString(reader.GetAttribute("callStack"));
            this.Message = XmlGateConvert.ToString(reader.GetAttribute("message"));
            this.MessageSource = XmlGateConvert.ToString(reader.GetAttribute("messageSource"));
            this.Severity = XmlGateConvert.ToRecordProcessingMessageType(reader.GetAttribute("severity"));

            if (XmlReadingSupport.MoveToFirstChildElement(reader))
            {
                int level = reader.Depth;
                while (reader.Depth == level)
                {
                    switch (reader.Name)
                    {

                        // A later RECORD child replaces an earlier one.
                        case "RECORD": // In Record.ClassElementName;
                            this.Record = new DataRecord(reader);
                            break;

                        case ClassModelPropertyInfo.ClassElementName:
                            this.Property = new ClassModelPropertyInfo(reader);
                            break;

                    }
                }

                reader.ReadEndElement();
            }
        }

        #endregion Constructors

        #region Methods
        /// <summary>
        /// Writes the message within XML.
        /// </summary>
        internal void Write(XmlWriter writer)
        {
            writer.WriteStartElement(ClassElementName);

            writer.WriteAttributeString("callStack", XmlGateConvert.ToString(this.CallStack));
            writer.WriteAttributeString("message", XmlGateConvert.ToString(this.Message));
            writer.WriteAttributeString("messageSource", XmlGateConvert.ToString(this.MessageSource));
            writer.WriteAttributeString("severity", XmlGateConvert.ToString(this.Severity));

            if (this.Record != null) this.Record.Write(writer);
            if (this.Property != null) this.Property.Write(writer);

            writer.WriteEndElement();
        }
        #endregion

        /// <summary>
        /// An instance field rather than a constant, so each subclass constructor can replace it
        /// and the base Write emits the subclass name.
        /// </summary>
        internal string ClassElementName = "RECORDPROCESSINGMESSAGE";
        private string _CallStack;
        private string _Message;
        private string _MessageSource;
        private DataRecord _Record;
        private RecordProcessingMessageType _Severity;
        private ClassModelPropertyInfo _Property;

        #region new
        /// <summary>
        /// The callstack that led to the message.
        /// </summary>
        public string CallStack
        {
            get { return this._CallStack; }
            set { this._CallStack = value; }
        }

        /// <summary>
        /// The message.
        /// </summary>
        public string Message
        {
            get { return this._Message; }
            set { this._Message = value; }
        }

        /// <summary>
        /// The source of the message.
        /// </summary>
        public string MessageSource
        {
            get { return this._MessageSource; }
            set { this._MessageSource = value; }
        }

        /// <summary>
        /// An optional <see cref="DataRecord"/> affected by this
        /// message.
        /// </summary>
        public DataRecord Record
        {
            get { return this._Record; }
            set { this._Record = value; }
        }

        /// <summary>
        /// The <see cref="RecordProcessingMessageType"/>.
        /// </summary>
        public RecordProcessingMessageType Severity
        {
            get { return this._Severity; }
            set { this._Severity = value; }
        }

        /// <summary>
        /// optional ClassModelPropertyInfo.
        /// </summary>
        public ClassModelPropertyInfo Property
        {
            get { return this._Property; }
            set { this._Property = value; }
        }

        #endregion new
    }

    /// <summary>
    /// Describes a class model property for the annotations made in <see cref="RecordProcessingMessage"/>.
    /// </summary>
    public class ClassModelPropertyInfo
    {
        /// <summary>
        /// gets the ClassElementName.
        /// </summary>
        internal const string ClassElementName = "CLASSMODELPROPERTYINFO";

        /// <summary>
        /// Writes the valid as xml
        /// </summary>
        internal void Write(XmlWriter writer)
        {
            writer.WriteStartElement(ClassElementName);

            // Every property is written, defaults included, so the reader finds each attribute it
            // asks for.
            writer.WriteAttributeString("propertyNumber", XmlGateConvert.ToString(this.PropertyNumber));
            writer.WriteAttributeString("classNumber", XmlGateConvert.ToString(this.ClassNumber));
            writer.WriteAttributeString("dbColumnName", XmlGateConvert.ToString(this.DbColumnName));
            // Booleans are written with FromBoolean and read back with ToBoolean. The two must
            // agree on the text form.
            writer.WriteAttributeString("isEntry", XmlGateConvert.FromBoolean(this.IsEntry));
            writer.WriteAttributeString("isAttribute", XmlGateConvert.FromBoolean(this.IsAttribute));
            writer.WriteAttributeString("isRelation", XmlGateConvert.FromBoolean(this.IsRelation));
            writer.WriteAttributeString("isStaticRelation", XmlGateConvert.FromBoolean(this.IsStaticRelation));
            writer.WriteAttributeString("isDynamicRelation", XmlGateConvert.FromBoolean(this.IsDynamicRelation));

            writer.WriteEndElement();
        }
        private int _PropertyNumber;
        private int _ClassNumber;
        private string _DbColumnName;
        private bool _IsEntry;
        private bool _IsAttribute;
        private bool _IsRelation;
        private bool _IsStaticRelation;
        private bool _IsDynamicRelation;

        /// <summary>
        /// gets/gets the number of the property.
        /// </summary>
        public int PropertyNumber
        {
            get { return this._PropertyNumber; }
            set { this._PropertyNumber = value; }
        }

        /// <summary>
        /// gets/sets the class number.
        /// </summary>
        public int ClassNumber
        {
            get { return this._ClassNumber; }
            set { this._ClassNumber = value; }
        }

        /// <summary>
        /// gets/sets the DB column name and the shrot name of the property.
        /// </summary>
        public string DbColumnName
        {
            get { return this._DbColumnName; }
            set { this._DbColumnName = value; }
        }


        /// <summary>
        /// gets/sets whether isEntry.
        /// </summary>
        public bool IsEntry
        {
            get { return this._IsEntry; }
            set { this._IsEntry = value; }
        }

        /// <summary>
        /// gets/sets whether isAttribute.
        /// </summary>
        public bool IsAttribute
        {
            get { return this._IsAttribute; }
            set { this._IsAttribute = value; }
        }

        /// <summary>
        /// gets/sets whether isRelation.
        /// </summary>
        public bool IsRelation
        {
            get { return this._IsRelation; }
            set { this._IsRelation = value; }
        }

        /// <summary>
        /// gets/sets whether isStaticRelation.
        /// </summary>
        public bool IsStaticRelation
        {
            get { return this._IsStaticRelation; }
            set { this._IsStaticRelation = value; }
        }


        /// <summary>
        /// gets/sets whether isDynamicRelation.
        /// </summary>
        public bool IsDynamicRelation
        {
            get { return this._IsDynamicRelation; }
            set { this._IsDynamicRelation = value; }
        }
        /// <summary>
        /// Initializes the new instance.
        /// </summary>
        public ClassModelPropertyInfo()
        {
        }

        /// <summary>
        /// Initializes the new instance, see parameters.
        /// </summary>
        public ClassModelPropertyInfo(int propertyNumber, int classNumber, string dbColumnName, bool isEntry, bool isAttribute, bool isRelation, bool isStaticRelation, bool isDynamicRelation)
        {
            this.PropertyNumber = propertyNumber;
            this.ClassNumber = classNumber;
            this.DbColumnName = dbColumnName;
            this.IsEntry = isEntry;
            this.IsAttribute = isAttribute;
            this.IsRelation = isRelation;
            this.IsStaticRelation = isStaticRelation;
            this.IsDynamicRelation = isDynamicRelation;
        }

        /// <summary>
        /// Initializes the valid from xml.
        /// </summary>
        public ClassModelPropertyInfo(XmlReader reader)
        {
            // Attributes are read while the reader is still on the element, before any move into
            // children.
            XmlReadingSupport.CheckElement(reader, ClassElementName);

            this.PropertyNumber = XmlGateConvert.ToInt32(reader.GetAttribute("propertyNumber"));
            this.ClassNumber = XmlGateConvert.ToInt32(reader.GetAttribute("classNumber"));
            this.DbColumnName = XmlGateConvert.ToString(reader.GetAttribute("dbColumnName"));
            this.IsEntry = XmlGateConvert.ToBoolean(reader.GetAttribute("isEntry"));
            this.IsAttribute = XmlGateConvert.ToBoolean(reader.GetAttribute("isAttribute"));
            this.IsRelation = XmlGateConvert.ToBoolean(reader.GetAttribute("isRelation"));
            this.IsStaticRelation = XmlGateConvert.ToBoolean(reader.GetAttribute("isStaticRelation"));
            this.IsDynamicRelation = XmlGateConvert.ToBoolean(reader.GetAttribute("isDynamicRelation"));

            if (XmlReadingSupport.MoveToFirstChildElement(reader))
            {
                int level = reader.Depth;
                while (reader.Depth == level)
                {
                    string name = reader.Name;
                }

                reader.ReadEndElement();
            }
        }


    }

}
