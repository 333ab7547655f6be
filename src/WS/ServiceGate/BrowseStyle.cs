using System.Xml;

namespace Velmetia.WS.ServiceGate
{
	/// <summary>
	/// Style of the body cells of a column, written as a bodyStyle element.
	/// </summary>
	public sealed class BrowseBodyStyle : BrowseItemStyle
	{
		internal const string ClassElementName = "bodyStyle";
		internal BrowseBodyStyle(XmlReader reader) : base(reader)
		{
		}

		/// <summary>
		/// Plain constructor allowing member initialization.
		/// </summary>
		public BrowseBodyStyle()
		{
		}

		internal override string GetClassElementName()
		{
			return ClassElementName;
		}
	}


	/// <summary>
	/// The styles of the browse header different columns.
	/// </summary>
	public sealed class BrowseHeaderStyle : BrowseItemStyle
	{
		internal const string ClassElementName = "headerStyle";
		internal BrowseHeaderStyle(XmlReader reader) : base(reader)
		{

		}

		/// <summary> Plain constructor allowing member initialization. </summary>
		public BrowseHeaderStyle() {}

		internal override string GetClassElementName()
		{
			return ClassElementName;
		}
	} // class BrowseHeaderStyle


	/// <summary>
	/// Style of a single cell, written as a cellStyle element.
	/// </summary>
	internal sealed class BrowseCellStyle : BrowseItemStyle
	{
		internal const string ClassElementName = "cellStyle";
		internal BrowseCellStyle(XmlReader reader) : base(reader)
		{
		}

		/// <summary>
		/// Plain constructor allowing member initialization.
		/// </summary>
		public BrowseCellStyle()
		{
		}

		internal override string GetClassElementName()
		{
			return ClassElementName;
		}
	}
}
