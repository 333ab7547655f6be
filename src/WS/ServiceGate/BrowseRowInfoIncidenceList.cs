namespace Velmetia.WS.ServiceGate
{
	/// <summary>
	/// Incidence form of <see cref="BrowseRowInfoList"/>.
	/// </summary>
	public sealed class BrowseRowInfoIncidenceList : EntityIndexIncidenceList<BrowseRowInfoIncidence, BrowseRowInfo>
	{
		/// <summary> See base. </summary>
		/// <returns></returns>
		public override string GetClassElementName()
		{
			return ClassElementName;
		}
		internal const string ClassElementName = "rowsInfo";


		/// <summary>
		/// Same as <see cref="BrowseRowInfoList.GroupRowsDefined"/>.
		/// </summary>
		public bool GroupRowsDefined 
		{
			get { return _GroupRowsDefined; }
			set { _GroupRowsDefined = value; }
		}
		bool _GroupRowsDefined;

		/// <summary>
		/// Same as <see cref="BrowseRowInfoList.GroupRowsOnly"/>.
		/// </summary>
		public bool GroupRowsOnly
		{
			get { return _GroupRowsOnly; }
			set { _GroupRowsOnly = value; }
		}
		bool _GroupRowsOnly;


		internal override void WriteAttributes(System.Xml.XmlWriter writer)
		{
			base.WriteAttributes(writer);
			// Both flags are always written, even when false, after the base attributes.
			writer.WriteAttributeString("groupRowsDefined", XmlGateConvert.FromBoolean(GroupRowsDefined));
			writer.WriteAttributeString("groupRowsOnly", XmlGateConvert.FromBoolean(GroupRowsOnly));
		}

		internal override void ReadAttributes(System.Xml.XmlReader reader)
		{
			base.ReadAttributes(reader);
			// Missing flags read as false.
			GroupRowsDefined = XmlGateConvert.ToBoolean(reader.GetAttribute("groupRowsDefined"), false);
			GroupRowsOnly = XmlGateConvert.ToBoolean(reader.GetAttribute("groupRowsOnly"), false);
		}

		/// <summary> Plain constructor allowing member initialization. </summary>
		public BrowseRowInfoIncidenceList()
		{
		}
	}
}
