using System.Xml;

namespace Velmetia.WS.ServiceGate
{
	/// <summary>
	/// Additional info to <see cref="BrowseRowInfo"/>: Specific group row info.
	/// </summary>
	public sealed class BrowseGroupRowInfo : IXmlEntity
	{
		internal const string ClassElementName = "groupRow";

		#region Level

		/// <summary>
		/// Level of the group from root.
		/// </summary>
		public int Level 
		{
			get { return _Level; }
			set { _Level = value; }
		}
		int _Level = 0;
		#endregion Level

		#region IXmlEntity

		/// <summary> See base. </summary>
		/// <returns></returns>
		public string GetClassElementName()
		{
			return ClassElementName;
		}

		/// <summary> See base. </summary>
		/// <param name="writer"></param>
		public void Write(XmlWriter writer)
		{
			writer.WriteStartElement(ClassElementName);
			writer.WriteAttributeString("level", this.Level.ToString());

			writer.WriteEndElement();  // groupRow
		}

		/// <summary> See base. </summary>
		/// <param name="reader"></param>
		public void Read(XmlReader reader)
		{
			// The level attribute is required; int.Parse throws when it is missing or not a
			// number.
			this.Level = int.Parse(reader.GetAttribute("level"));
			XmlReadingSupport.SkipCurrentElement(reader);
		}
		#endregion IXmlEntity

		#region ctors

		/// <summary> See base. </summary>
		/// <param name="groupLevel"></param>
		public BrowseGroupRowInfo(int groupLevel)
		{
			this.Level = groupLevel;
		}

		/// <summary> Plain constructor allowing member initialization. </summary>
		public BrowseGroupRowInfo() { }

		#endregion ctors
	}
}
