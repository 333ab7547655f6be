#region Using directives
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;
#endregion

namespace Velmetia.WS.ServiceGate
{
	/// <summary>
	/// Specifies the retrieval range of attributes and relations 
	/// of a master record.
	/// </summary>
	[Serializable]
	public sealed class RecordRetrievalRange
	{
		private bool _MasterOnly;
		/// <summary>
		/// Specifies, if only master attributes should be retrieved.
		/// </summary>
		public bool MasterOnly
		{
			[DebuggerStepThrough]
			get { return this._MasterOnly; }
			[DebuggerStepThrough]
			set { this._MasterOnly = value; }
		}

		private ExcludedMasterAttributeList _ExcludedMasterAttributes;
		/// <summary>
		/// Use this to list specific master attributes
		/// to be excluded from retrieval.
		/// </summary>
		public ExcludedMasterAttributeList ExcludedMasterAttributes
		{
			[DebuggerStepThrough]
			get { return this._ExcludedMasterAttributes; }
			[DebuggerStepThrough]
			set { this._ExcludedMasterAttributes = value; }
		}
		
		private ExcludedSlaveAttributeList _ExcludedSlaveAttributes;
		/// <summary>
		/// With <see cref="MasterOnly"/> <c>false</c>, retrieval of slave attributes
		/// are anxious. Use this to list specific slave attributes
		/// to be excluded from retrieval.
		/// </summary>
		public ExcludedSlaveAttributeList ExcludedSlaveAttributes
		{
			[DebuggerStepThrough]
			get { return this._ExcludedSlaveAttributes; }
			[DebuggerStepThrough]
			set { this._ExcludedSlaveAttributes = value; }
		}

		private IncludedRelationList _IncludedRelations;
		/// <summary>
		/// With <see cref="MasterOnly"/> <c>false</c>, by default retrieval of all 
		/// slave records are anxious. 
		/// Use this to specify exactly, which
		/// relations to master attributes should be included. 
		/// The default value for this property is <c>null</c> (no preselection). Use an empty list to 
		/// get no implicitly included relations.
		/// Be carefull specifying explicitly included (or excluded) relations
		/// because you could lost information despite the option <see cref="MasterOnly"/> <c>false</c>.
		/// </summary>
		/// <remarks>
		/// <para>You can specify multiple items are comma seperated values.</para>
		/// </remarks>
		public IncludedRelationList IncludedRelations
		{
			[DebuggerStepThrough]
			get { return this._IncludedRelations; }
			[DebuggerStepThrough]
			set { this._IncludedRelations = value; }
		}

		private RecordDataRowScope _ExcludeStaticRelations;
		/// <summary>
		/// Specifies an optional scope, which description of 
		/// static slave records are not to be returned.
		/// </summary>
		public RecordDataRowScope ExcludeStaticRelations
		{
			[DebuggerStepThrough]
			get { return this._ExcludeStaticRelations; }
			[DebuggerStepThrough]
			set { this._ExcludeStaticRelations = value; }
		}

		private RecordDataRowScope _ExcludeDynamicRelations;
		/// <summary>
		/// Specifies an optional value which row scopes of dynamic relations are not to be returned.
		/// </summary>
		public RecordDataRowScope ExcludeDynamicRelations
		{
			[DebuggerStepThrough]
			get { return this._ExcludeDynamicRelations; }
			[DebuggerStepThrough]
			set { this._ExcludeDynamicRelations = value; }
		}

		private bool _ExcludeCategories;
		/// <summary>
		/// Specifies, if the categories of the master record are to be excluded.
		/// </summary>
		public bool ExcludeCategories
		{
			[DebuggerStepThrough]
			get { return this._ExcludeCategories; }
			[DebuggerStepThrough]
			set { this._ExcludeCategories = value; }
		}

		/// <summary>
		/// Initializes the instance with all default values.
		/// </summary>
		public RecordRetrievalRange()
		{
			// Reset sets every property except the two excluded-attribute lists. Those are null in
			// a new instance only because fields start as null.
			this.Reset();
		}

		/// <summary>
		/// Clones all values into a new object, using deep copy if applicable.
		/// </summary>
		public RecordRetrievalRange Clone()
		{
			// The copy shares no list with the source. Each non-null list is copied into a new
			// instance, so adding to the clone's lists leaves the source unchanged. Null stays
			// null, which keeps "no preselection" apart from an empty relation list.
			RecordRetrievalRange clone = new RecordRetrievalRange();
			clone.MasterOnly = this.MasterOnly;
			clone.ExcludeCategories = this.ExcludeCategories;
			clone.ExcludeStaticRelations = this.ExcludeStaticRelations;
			clone.ExcludeDynamicRelations = this.ExcludeDynamicRelations;
			if (this.IncludedRelations == null) clone.IncludedRelations = null;
			else
			{
                clone.IncludedRelations = new IncludedRelationList(this.IncludedRelations);
			}
			if (this.ExcludedMasterAttributes == null)
			{
                clone.ExcludedMasterAttributes = null;
			}
			else
			{
				clone.ExcludedMasterAttributes = new ExcludedMasterAttributeList(this.ExcludedMasterAttributes);
			}
			if (this.ExcludedSlaveAttributes == null)
			{
                clone.ExcludedSlaveAttributes = null;
			}
			else
			{
                clone.ExcludedSlaveAttributes = new ExcludedSlaveAttributeList(this.ExcludedSlaveAttributes);
			}
			return clone;
		}

		/// <summary>
		/// Re/sets all values to the default values.
		/// </summary>
		public void Reset()
		{
			this.MasterOnly = false;
			this.IncludedRelations = null;
			this.ExcludedMasterAttributes = null;
			this.ExcludedSlaveAttributes = null;
			this.ExcludeStaticRelations = RecordDataRowScope.None;
			this.ExcludeDynamicRelations = RecordDataRowScope.None;
			this.ExcludeCategories = false;
		}

		// <RETRIEVALRANGE masterOnly="" excludedMasterAttributes="" excludedSlaveAttributes="" explicitRelationList="" excludeStaticRelations="" excludeDynamicRelations="" excludeCaregories="">
		internal void Write(XmlWriter writer)
		{
			// Only non-default values are written. The reader constructor maps a missing flag back
			// to false and a missing list back to null, so leaving them out round-trips.
			if (this.MasterOnly) writer.WriteAttributeString("masterOnly", XmlConvert.ToString(this.MasterOnly));
			if (this.ExcludedMasterAttributes != null) this.ExcludedMasterAttributes.Write(writer);
			if (this.ExcludedSlaveAttributes != null) this.ExcludedSlaveAttributes.Write(writer);
			// An explicit relation list takes precedence. When it is set, neither exclude scope is
			// written, so scope values set alongside it are lost on the round trip.
			if (this.IncludedRelations != null)
            {
				this.IncludedRelations.Write(writer);
            }
			else
			{
				if (this.ExcludeStaticRelations != RecordDataRowScope.None) writer.WriteAttributeString("excludeStaticRelations", XmlGateConvert.FromRecordDataRowScope(this.ExcludeStaticRelations));
				if (this.ExcludeDynamicRelations != RecordDataRowScope.None) writer.WriteAttributeString("excludeDynamicRelations", XmlGateConvert.FromRecordDataRowScope(this.ExcludeDynamicRelations));
			}
			// This attribute name must be spelled exactly as the reader constructor looks it up.
			// Changing one side alone drops the flag.
			if (this.ExcludeCategories) writer.WriteAttributeString("excludeCaregories", XmlConvert.ToString(this.ExcludeCategories));
		}

		// <RETRIEVALRANGE masterOnly="" excludedMasterAttributes="" excludedSlaveAttributes="" explicitRelationList="" excludeStaticRelations="" excludeDynamicRelations="" excludeCaregories="">
		internal RecordRetrievalRange(XmlReader reader)
		{
			// Each list factory returns null when its attribute is missing or empty. An unset list
			// therefore reads back as null, not as an empty list.
			this.MasterOnly = XmlGateConvert.ToBoolean(reader.GetAttribute("masterOnly"), false);
            this.ExcludedMasterAttributes = ExcludedMasterAttributeList.CreateFromReader(reader);
            this.ExcludedSlaveAttributes = ExcludedSlaveAttributeList.CreateFromReader(reader);
            // An explicit empty relation list arrives as "0" and becomes an empty list here. That
            // keeps it apart from null, which means no preselection.
            this.IncludedRelations = IncludedRelationList.CreateFromReader(reader);
			this.ExcludeStaticRelations = XmlGateConvert.ToDataRowScope(reader.GetAttribute("excludeStaticRelations"));
			this.ExcludeDynamicRelations = XmlGateConvert.ToDataRowScope(reader.GetAttribute("excludeDynamicRelations"));
			this.ExcludeCategories = XmlGateConvert.ToBoolean(reader.GetAttribute("excludeCaregories"), false);
		}
	}

	#region Derived lists: IncludedRelationList, ExcludedMasterAttributeList, ExcludedSlaveAttributeList
	/// <summary>
	/// A list of entry IDs.
	/// </summary>
	[Serializable]
	public sealed class IncludedRelationList : ServiceGateList<int>
	{
        /// <summary>
        /// Written in place of an empty list, because an empty attribute value reads back as null.
        /// The parser drops every 0, so a relation ID of 0 can never stay in the list: "0,7" reads
        /// back as [7].
        /// </summary>
        internal const int EmptyListIdentification = 0;

        /// <summary>
        /// Creates a new list, optionally initialized from a comma-separated string.
        /// </summary>
        public IncludedRelationList(string s)
        {
            // Null throws. An empty string gives an empty list, unlike the XML path, where an
            // empty value gives null.
            if (s == null) throw new ArgumentNullException();
            if (s == string.Empty) return;
            IncludedRelationList._FillFromString(s, this);
        }

        internal void Write(XmlWriter writer)
        {
            // An empty list is written as explicitRelationList="0". Otherwise the entries are
            // written separated by commas, e.g. [12, 40] gives "12,40".
            if (this.Count == 0)
                writer.WriteAttributeString("explicitRelationList", XmlGateConvert.ToString(IncludedRelationList.EmptyListIdentification));
            else
                writer.WriteAttributeString("explicitRelationList", this.ToString(","));
        }

		/// <summary>
		/// Initializes the instance.
		/// </summary>
		public IncludedRelationList() : base() {}
		/// <summary>
		/// Initializes a new instance of <see cref="IncludedRelationList"/> that contains elements copied from the specified collection.
		/// </summary>
        public IncludedRelationList(IEnumerable<int> collection) : base(collection) { }
        
        /// <summary>
        /// Null means the attribute was absent or empty, i.e. no preselection.
        /// </summary>
        internal static IncludedRelationList CreateFromReader(XmlReader reader)
        {
            // Determine single attribute:
            string s = reader.GetAttribute("explicitRelationList");

            // Is the attribute existing?
            if (string.IsNullOrEmpty(s)) return null;

            IncludedRelationList list = new IncludedRelationList();
            IncludedRelationList._FillFromString(s, list);
            return list;
        }

        private static void _FillFromString(string s, IncludedRelationList list)
        {
            // The constructor and CreateFromReader both reject null and empty before calling this.
            if (string.IsNullOrEmpty(s)) throw new ArgumentNullException("s");

            // Each item is trimmed and parsed with int.Parse. It throws FormatException for an
            // empty or non-numeric item, e.g. "3,,5" or a trailing comma, and OverflowException
            // outside the int range. Duplicates are kept.
            string[] items = s.Split(new char[] { ',' });
            foreach (string item in items)
            {
                int relationId = int.Parse(item.Trim());
                // Zero is the empty-list marker, so "0" alone yields an empty list.
                if (relationId != IncludedRelationList.EmptyListIdentification)
                    list.Add(relationId);
            }
        }
	}

    /// <summary>
    /// A list of master attribute short names that shall be excluded from retrieval.
    /// </summary>
    [Serializable]
    public sealed class ExcludedMasterAttributeList : ExcludedAttributeList
    {
        /// <summary>
        /// The reader factory and Write, through GetXmlAttributeName, both use this constant, so
        /// both use the same attribute.
        /// </summary>
        internal const string XmlAttribute = "excludedMasterAttributes";

        internal override string GetXmlAttributeName()
        {
            return ExcludedMasterAttributeList.XmlAttribute;
        }

        internal static ExcludedMasterAttributeList CreateFromReader(XmlReader reader)
        {
            // Determine single attribute:
            string s = reader.GetAttribute(XmlAttribute);

            // Is the attribute existing?
            if (string.IsNullOrEmpty(s)) return null;

            ExcludedMasterAttributeList list = new ExcludedMasterAttributeList();
            list.FillFromString(s);
            return list;
        }
        /// <summary>
        /// Creates a new list, optionally initialized from a comma-separated string.
        /// </summary>
        public ExcludedMasterAttributeList(string s) : base(s) { }
        /// <summary>
        /// Creates a new empty list.
        /// </summary>
        public ExcludedMasterAttributeList() : base() { }
        /// <summary>
        /// Creates a new list from the entries in the collection.
        /// </summary>
        public ExcludedMasterAttributeList(IEnumerable<string> collection) : base(collection) { }
    }

    /// <summary>
    /// A list of slave attribute short names that shall be excluded from retrieval.
    /// </summary>
    [Serializable]
    public sealed class ExcludedSlaveAttributeList : ExcludedAttributeList
    {
        /// <summary>
        /// Same role as the master constant. The two excluded lists differ in XML only by this
        /// attribute name.
        /// </summary>
        internal const string XmlAttribute = "excludedSlaveAttributes";

        internal override string GetXmlAttributeName()
        {
            return ExcludedSlaveAttributeList.XmlAttribute;
        }

        internal static ExcludedSlaveAttributeList CreateFromReader(XmlReader reader)
        {
            // Determine single attribute:
            string s = reader.GetAttribute(XmlAttribute);

            // Is the attribute existing?
            if (string.IsNullOrEmpty(s)) return null;

            ExcludedSlaveAttributeList list = new ExcludedSlaveAttributeList();
            list.FillFromString(s);
            return list;
        }
        /// <summary>
        /// Creates a new list, optionally initialized from a comma-separated string.
        /// </summary>
        public ExcludedSlaveAttributeList(string s) : base(s) { }
        /// <summary>
        /// Creates a new empty list.
        /// </summary>
        public ExcludedSlaveAttributeList() : base() { }
        /// <summary>
        /// Creates a new list from the entries in the collection.
        /// </summary>
        public ExcludedSlaveAttributeList(IEnumerable<string> collection) : base(collection) { }
    }

    /// <summary>
    /// A list of attribute short names that shall be excluded from retrieval.
    /// </summary>
    [Serializable]
    public abstract class ExcludedAttributeList : ServiceGateList<string>
    {
        /// <summary>
        /// Lets the single Write of this class emit the attribute that matches the concrete list
        /// type.
        /// </summary>
        internal abstract string GetXmlAttributeName();

        /// <summary>
        /// Creates a new list from the entries in the collection.
        /// </summary>
        public ExcludedAttributeList(IEnumerable<string> collection) : base(collection) { }

        /// <summary>
        /// Items are trimmed and blank items skipped, e.g. " a, ,b," gives [a, b]. Duplicates are
        /// kept.
        /// </summary>
        internal void FillFromString(string s)
        {
            if (string.IsNullOrEmpty(s)) throw new ArgumentNullException("s");

            string[] items = s.Split(new char[] { ',' });
            foreach (string part in items)
            {
                string item = part.Trim();
                if (item != string.Empty)
                {
                    this.Add(item);
                }
            }
        }
        /// <summary>
        /// Creates a new list, optionally initialized from a comma-separated string.
        /// </summary>
        public ExcludedAttributeList(string s)
        {
            // Null throws. An empty string leaves the list empty.
            if (s == null) throw new ArgumentNullException();
            if (s == string.Empty) return;
            this.FillFromString(s);
        }
        /// <summary>
        /// Creates a new empty list.
        /// </summary>
        public ExcludedAttributeList() { }
        /// <summary>
        /// Creates a new list from the entries in the <paramref name="list"/>.
        /// </summary>
        public ExcludedAttributeList(ExcludedAttributeList list) : base(list) { }

        /// <summary>
        /// Writes the List into XML, without the element surrounding:
        /// <code lang="xml">"attribute"="['val1'],['val2'],..."</code>
        /// </summary>
        internal void Write(XmlWriter writer)
        {
            // The attribute is written even for an empty list. Its empty value reads back as null,
            // so an empty list and a null list look the same after a round trip.
            writer.WriteAttributeString(this.GetXmlAttributeName(), this.ToString(","));
        }
    }
    #endregion Derived lists
}
