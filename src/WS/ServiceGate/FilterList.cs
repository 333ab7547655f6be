using System.Xml;

namespace Velmetia.WS.ServiceGate
{
	/// <summary>
	/// List of <see cref="Filter"/>. The filters are written one after another as "FILTER" elements
	/// without a wrapping element, and the messages read them one by one.
	/// </summary>
	public sealed class FilterList : ServiceGateList<Filter>
	{
		/// <summary>
		/// Creates an empty list.
		/// </summary>
		public FilterList()
		{
		}

		/// <summary>
		/// Writes all filters of the list.
		/// </summary>
		/// <param name="writer">Xml writer</param>
		internal void Write(XmlWriter writer)
		{
			foreach (Filter filter in this)
				filter.Write(writer);
		}
	}
}
