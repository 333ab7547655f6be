using System;
using System.Xml;

namespace Velmetia.WS.ServiceGate
{
	/// <summary>
	/// Identification of a browse by its type and number.
	/// </summary>
	public class BrowseId
	{
		internal const string ClassElementName = "browseId";

		/// <summary>
		/// Number of the browse.
		/// </summary>
		public int BrowseNumber
		{
			get { return _BrowseNumber; }
			set { _BrowseNumber = value; }
		}
		int _BrowseNumber;

		/// <summary>
		/// Type of the browse.
		/// </summary>
		public BrowseType BrowseType
		{
			get { return _BrowseType; }
			set { _BrowseType = value; }
		}
		BrowseType _BrowseType;

		internal void Write(XmlWriter writer)
		{
			writer.WriteStartElement(ClassElementName);
			writer.WriteAttributeString("type", XmlGateConvert.FromBrowseType(this.BrowseType));
			writer.WriteAttributeString("number", XmlConvert.ToString(this.BrowseNumber));
			writer.WriteEndElement();
		}

		/// <summary> Plain constructor allowing member initialization. </summary>
		public BrowseId()
		{
		}

		/// <summary>
		/// Creates the identification from a type and a number.
		/// </summary>
		/// <param name="browseType"></param>
		/// <param name="browseNumber"></param>
		public BrowseId(BrowseType browseType, int browseNumber)
		{
			this.BrowseType = browseType;
			this.BrowseNumber = browseNumber;
		}

		/// <summary>
		/// The number attribute is required: XmlConvert throws when it is missing or not an
		/// integer.
		/// </summary>
		internal BrowseId(XmlReader reader)
		{
			XmlReadingSupport.CheckElement(reader, ClassElementName);
			this.BrowseType = XmlGateConvert.ToBrowseType(reader.GetAttribute("type"));
			this.BrowseNumber = XmlConvert.ToInt32(reader.GetAttribute("number"));

			// Any child element makes the reader throw, so a browseId must be empty.
			if (XmlReadingSupport.MoveToFirstChildElement(reader))
			{	// no child elements are expected
				int depth = reader.Depth;
				while (reader.Depth == depth)
				{
					ThrowHelper.UnexpectedElement(reader);
				}
				reader.ReadEndElement();
			}
		}
	}
}
