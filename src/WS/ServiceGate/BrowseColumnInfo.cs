/*
 * Holds one column's description from a browse result and maps it to and from a "column" XML
 * element. The internal constructor reads the current element's attributes and then walks its
 * child elements. Write emits the same attribute names, so the constructor can read back what
 * Write produces. RelationNumber and the edit style are the only parts written conditionally, and
 * the reading side fills them in with defaults when they are absent.
 */
using System;
using System.Xml;

namespace Velmetia.WS.ServiceGate
{
	/// <summary>
	/// Info about single column in Browse output.
	/// </summary>
	public sealed class BrowseColumnInfo
	{
		/// <summary>
		/// BrowseColumnStyle uses the same element name, so the parent element (a columnsInfo list
		/// or a columnStyles list) decides which class reads a "column" element.
		/// </summary>
		internal const string ClassElementName = "column";

		#region ColumnName

        /// <summary>
        /// Simple name
        /// </summary>
		public string ColumnName 
		{
			get { return _ColumnName; }
			set { _ColumnName = value; }
		}
		string _ColumnName;
		#endregion

		#region Visible

		/// <summary>
		/// Info about is it visible column etc.
		/// </summary>
		public bool Visible 
		{
			get { return _Visible; }
			set { _Visible = value; }
		}
		bool _Visible;
		#endregion

		#region HeaderText

		/// <summary>
		/// Text in header
		/// </summary>
		public string HeaderText
		{
			get { return _HeaderText; }
			set { _HeaderText = value; }
		}
		string _HeaderText;

		#endregion

		#region DataFormat

		/// <summary>
		/// <see cref="System.String.Format(string, object)"/> specification.
		/// </summary>
		public string DataFormat
		{
			get { return _DataFormat; }
			set { _DataFormat = value; }
		}
		string _DataFormat;

		#endregion

		#region style
		public bool Italica 
		{
			get { return _Italica; }
			set { _Italica = value; }
		}
		private bool _Italica = false;

		public bool Bold 
		{
			get { return _Bold; }
			set { _Bold = value; }
		}
		private bool _Bold = false;

		public bool Underline
		{
			get { return _Underline; }
			set { _Underline = value; }
		}
		private bool _Underline = false;

		public int Align
		{
			get { return _Align; }
			set { _Align = value; }
		}
		private int _Align = 0;

		public string DataTypeRepo
		{
			get { return _DataTypeRepo; }
			set { _DataTypeRepo = value; }
		}
		private string _DataTypeRepo;

		public string FullDbName
		{
			get { return _FullDbName; }
			set { _FullDbName = value; }
		}
		private string _FullDbName;


		/// <summary>
		/// Number of inner relation in the browse response datatable from which it comes.
		/// </summary>
		public int RelationNumber 
		{
			get { return _RelationNumber; }
			set { _RelationNumber = value; }
		}
		private int _RelationNumber = 0;
		#endregion style

		/// <summary>
		/// information about the custom edit of the column
		/// </summary>
        public EditStyleInfo EditStyleInfo = new EditStyleInfo();

		#region Internal
		/// <summary> Plain constructor allowing member initialization. </summary>
		public BrowseColumnInfo() 
		{ }

		/// <summary>
		/// Expects the reader on the column element and reads every attribute first, because once
		/// the reader moves to a child, GetAttribute sees that child's attributes instead.
		/// </summary>
		internal BrowseColumnInfo(XmlReader reader) 
		{
			// BrowseColumnInfo::ctor
			this.ColumnName = reader.GetAttribute("name");
            this.DataFormat = reader.GetAttribute("dataFormat");
			this.Visible = XmlGateConvert.ToBoolean(reader.GetAttribute("visible"));
			this.HeaderText = reader.GetAttribute("headerText");
			this.Italica = XmlGateConvert.ToBoolean(reader.GetAttribute("italica"));
			this.Bold = XmlGateConvert.ToBoolean(reader.GetAttribute("bold"));
			this.Underline = XmlGateConvert.ToBoolean(reader.GetAttribute("underline"));
			this.Align = XmlGateConvert.ToInt32(reader.GetAttribute("align"));
			this.DataTypeRepo = reader.GetAttribute("dataTypeRepo");
			this.FullDbName = reader.GetAttribute("fullDbName");
            // A missing relationNumber yields -1, and only values above 0 are stored, so a
            // missing, 0 or negative value leaves the field at 0; for example, "3" sets 3 and "-2"
            // keeps 0, matching Write, which omits the attribute unless it is above 0.
            int relationNumber = XmlGateConvert.ToInt32(reader.GetAttribute("relationNumber"), -1);
			if(relationNumber > 0)
                this.RelationNumber = relationNumber;

			// Child elements are optional; with none, EditStyleInfo keeps the instance created by
			// its field initializer.
			if (XmlReadingSupport.MoveToFirstChildElement(reader))
			{	// <EDITSTYLEINFO>
				int depth = reader.Depth;
				// The loop ends only when the reader leaves the first child's depth, so each
				// branch must move the reader past the element it handles, and a repeated
				// EDITSTYLEINFO replaces the earlier one.
				while (reader.Depth == depth)
				{
					switch (reader.Name)
					{
                        case "EDITSTYLEINFO":
                            this.EditStyleInfo = new EditStyleInfo(reader);
                            break;

						default:
							ThrowHelper.UnexpectedElement(reader, "headerStyle", "bodyStyle");
							break;
					}
				}
				// Consumes the column's closing tag and leaves the reader on the next sibling for
				// the caller's loop.
				reader.ReadEndElement();
			}
		}

		public void Write(XmlWriter writer)
		{
			// BrowseColumnInfo::Write

			writer.WriteStartElement(ClassElementName);

			writer.WriteAttributeString("name", this.ColumnName);
			writer.WriteAttributeString("dataFormat", this.DataFormat);
			writer.WriteAttributeString("visible", XmlGateConvert.ToString(this.Visible));
			writer.WriteAttributeString("headerText", this.HeaderText);
			writer.WriteAttributeString("italica", XmlGateConvert.ToString(this.Italica));
			writer.WriteAttributeString("bold", XmlGateConvert.ToString(this.Bold));
			writer.WriteAttributeString("underline", XmlGateConvert.ToString(this.Underline));
			writer.WriteAttributeString("align", XmlGateConvert.ToString(this.Align));
			writer.WriteAttributeString("dataTypeRepo", this.DataTypeRepo);
			writer.WriteAttributeString("fullDbName", this.FullDbName);
			if (this.RelationNumber > 0) writer.WriteAttributeString("relationNumber", XmlGateConvert.ToString(this.RelationNumber));


            // Written only when the edit style exists and has a name; otherwise reading this
            // output falls back to a default EditStyleInfo.
            if (this.EditStyleInfo != null && !string.IsNullOrEmpty(this.EditStyleInfo.Name)) this.EditStyleInfo.Write(writer);

			writer.WriteEndElement();
		}

		#endregion Internal

	} // class BrowseColumnInfo
} // namespace Velmetia.WS.ServiceGate
