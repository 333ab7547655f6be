using System.Xml;

namespace Velmetia.WS.ServiceGate
{
	/// <summary>
	/// Common appearance options of a browse item (header, body or cell).
	/// </summary>
	public abstract class BrowseItemStyle
	{
		internal abstract string GetClassElementName();

		/// <summary>
		/// Horizontal alignment of the item.
		/// </summary>
		public HorizontalAlign HorizontalAlign
		{
			get { return _HorizontalAlign; }
			set { _HorizontalAlign = value; }
		}
		HorizontalAlign _HorizontalAlign;

		/// <summary>
		/// Vertical alignment of the item.
		/// </summary>
		public VerticalAlign VerticalAlign
		{
			get { return _VerticalAlign; }
			set { _VerticalAlign = value; }
		}
		VerticalAlign _VerticalAlign;

		/// <summary>
		/// Width of the item.
		/// </summary>
		public uint Width
		{
			get { return _Width; }
			set { _Width = value; }
		}
		uint _Width;

		/// <summary>
		/// Whether the content of the item is wrapped.
		/// </summary>
		public bool Wrap
		{
			get { return _Wrap; }
			set { _Wrap = value; }
		}
		bool _Wrap;

		/// <summary> Plain constructor allowing member initialization. </summary>
		public BrowseItemStyle()
		{
		}

		/// <summary>
		/// Missing width falls back to 0 and missing wrap to false; the whole element is then
		/// skipped, so any children are ignored.
		/// </summary>
		internal BrowseItemStyle(XmlReader reader)
		{
			// BrowseItemStyle::ctor
			this.HorizontalAlign = XmlGateConvert.ToHorizontalAlign(reader.GetAttribute("horizontalAlign"));
			this.VerticalAlign = XmlGateConvert.ToVerticalAlign(reader.GetAttribute("verticalAlign"));
			this.Width = XmlGateConvert.ToUInt32(reader.GetAttribute("width"), 0u);
			this.Wrap = XmlGateConvert.ToBoolean(reader.GetAttribute("wrap"), false);
			XmlReadingSupport.SkipCurrentElement(reader);
		}

		/// <summary>
		/// All four attributes are always written, including zero width and false wrap.
		/// </summary>
		internal void Write(XmlWriter writer)
		{
			// BrowseItemStyle::Write
			writer.WriteStartElement(GetClassElementName());
			writer.WriteAttributeString("horizontalAlign", XmlGateConvert.FromHorizontalAlign(this.HorizontalAlign));
			writer.WriteAttributeString("verticalAlign", XmlGateConvert.FromVerticalAlign(this.VerticalAlign));
			writer.WriteAttributeString("width", XmlGateConvert.ToString(this.Width));
			writer.WriteAttributeString("wrap", XmlGateConvert.ToString(this.Wrap));
			writer.WriteEndElement();
		}
	} // class BrowseItemStyle
}
