using System.Xml;

namespace Velmetia.WS.ServiceGate
{
	/// <summary>
	/// Bounds of the rows retrieved from a browse.
	/// </summary>
	public class BrowseRetrievalBounds
	{
		internal const string ClassElementName = "bounds";

		/// <summary>
		/// The first retrieved row.
		/// </summary>
		public int LowerBound
		{
			get { return _LowerBound; }
			set { _LowerBound = value; }
		}

		/// <summary>
		/// The last retrieved row.
		/// </summary>
		public int UpperBound
		{
			get { return _UpperBound; }
			set { _UpperBound = value; }
		}

		int _LowerBound = LowerDefault;
		int _UpperBound = UpperUserDefault;

		/// <summary>
		/// Missing attributes keep the defaults, lower 1 and upper 0.
		/// </summary>
		internal BrowseRetrievalBounds(XmlReader reader)
		{
			XmlReadingSupport.CheckElement(reader, ClassElementName);
			this.LowerBound = XmlGateConvert.ToInt32(reader.GetAttribute("lower"), LowerDefault);
			this.UpperBound = XmlGateConvert.ToInt32(reader.GetAttribute("upper"), UpperUserDefault);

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

		/// <summary> Plain constructor allowing member initialization. </summary>
		public BrowseRetrievalBounds()
		{
		}

		internal void Write(XmlWriter writer)
		{
			writer.WriteStartElement(ClassElementName);
			writer.WriteAttributeString("lower", this.LowerBound.ToString());
			writer.WriteAttributeString("upper", this.UpperBound.ToString());
			writer.WriteEndElement();
		}

		/// <summary>
		/// New bounds with default values.
		/// </summary>
		public static BrowseRetrievalBounds Default
		{
			get { return new BrowseRetrievalBounds(); }
		}

		/// <summary>
		/// Shifts the bounds to the next block of rows of the same size.
		/// </summary>
		public void MoveToNext()
		{
			_PreviousNext(true);
		}

		/// <summary>
		/// Shifts the bounds to the previous block of rows of the same size.
		/// </summary>
		public void MoveToPrevious()
		{
			_PreviousNext(false);
		}

		/// <summary>
		/// The block size is upper minus lower plus one; for 11 to 20 it is 10, so next gives 21 to
		/// 30 and previous gives 1 to 10.
		/// </summary>
		private void _PreviousNext(bool next)
		{
			int lower = this.LowerBound;
			int upper = this.UpperBound;
			int size = upper - lower + 1;
			if (next)
			{
				lower += size;
				upper += size;
			}
			else
			{
				// Moving back past the start clamps to the first block, 1 to size, instead of
				// going below row 1.
				if (lower - size < 1)
				{
					lower = 1;
					upper = size;
				}
				else
				{
					lower -= size;
					upper -= size;
				}
			}
			this.LowerBound = lower;
			this.UpperBound = upper;
		}

		/// <summary> Default lower bound. </summary>
		public static readonly int LowerDefault = 1;

		/// <summary> Default upper bound given by the user settings. </summary>
		public static readonly int UpperUserDefault = 0;

		/// <summary> Upper bound meaning no limit. </summary>
		public static readonly int UpperUnbounded = -1;
	}
}
