/*
 * Carries a column name with a header style and a body style and maps them to and from a "column"
 * element with headerStyle and bodyStyle children. The reading constructor takes the name
 * attribute and replaces each style as its child appears, and Write emits the header before the
 * body.
 */
using System.Xml;



namespace Velmetia.WS.ServiceGate
{
	/// <summary>
	/// This provides just apirance style options.
	/// </summary>
	public sealed class BrowseColumnStyle
	{
		internal const string ClassElementName = "column";

		#region ColumnName
		/// <summary>
		/// Something like a dataColumn name.
		/// </summary>
		public string ColumnName 
		{
			get { return _ColumnName; }
			set { _ColumnName = value; }
		}
		string _ColumnName;
		#endregion

		#region HeaderStyle
		/// <summary>
		/// Header style.
		/// </summary>
		public BrowseHeaderStyle HeaderStyle 
		{
			get { return _HeaderStyle; }
			set { _HeaderStyle = value; }
		}
		/// <summary>
		/// Both styles start as new instances, so a column element lacking either child still gives
		/// a non-null style with default values.
		/// </summary>
		BrowseHeaderStyle _HeaderStyle = new BrowseHeaderStyle() ;
		#endregion

		#region BodyStyle

		/// <summary>
		/// Body style.
		/// </summary>
		public BrowseBodyStyle BodyStyle
		{
			get 
			{ return _BodyStyle;}
			set 
			{ _BodyStyle = value;}
		}
		BrowseBodyStyle _BodyStyle = new BrowseBodyStyle();
		#endregion

		#region Internal

		/// <summary> Plain constructor allowing member initialization. </summary>
		public BrowseColumnStyle() {}

		#region Internal

		internal BrowseColumnStyle(XmlReader reader)
		{
			// BrowseColumnStyle::ctor
			this.ColumnName = reader.GetAttribute("name");

			if (XmlReadingSupport.MoveToFirstChildElement(reader))
			{	// <headerstyle> or <bodystyle>
				int depth = reader.Depth;
				// Children may come in any order while the reader stays at the first child's
				// depth, and a repeated style element overwrites the earlier one.
				while (reader.Depth == depth)
				{
					switch (reader.Name)
					{
						case BrowseHeaderStyle.ClassElementName:
							this.HeaderStyle = new BrowseHeaderStyle(reader);
							break;

						case BrowseBodyStyle.ClassElementName:
							this.BodyStyle = new BrowseBodyStyle(reader);
							break;

						default:
							ThrowHelper.UnexpectedElement(reader, "headerStyle", "bodyStyle");
							break;
					}
				}
				reader.ReadEndElement();
			}
		}

		public void Write(XmlWriter writer)
		{
			// BrowseColumnStyle::Write
			writer.WriteStartElement(ClassElementName);

			writer.WriteAttributeString("name", this.ColumnName);

			// A null style is left out, and reading that output yields the default instance, not
			// null.
			if (this.HeaderStyle != null) this.HeaderStyle.Write(writer);
			if (this.BodyStyle != null) this.BodyStyle.Write(writer);
			writer.WriteEndElement();
		}

		#endregion

		#endregion Internal

	} // class BrowseColumnStyle
} // namespace Velmetia.WS.ServiceGate
