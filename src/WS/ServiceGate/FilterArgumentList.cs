using System.Xml;

namespace Velmetia.WS.ServiceGate
{
	/// <summary>
	/// Arguments handed to the query of a browse (<see cref="BrowseRequest.BaseFilterArguments"/>).
	/// </summary>
	public sealed class FilterArgumentList : ArgumentList
	{
		/// <summary>
		/// Creates an empty list.
		/// </summary>
		public FilterArgumentList()
		{
		}

		/// <summary>
		/// Reads an "arguments" element.
		/// </summary>
		internal FilterArgumentList(XmlReader reader)
		{
			Read(reader);
		}
	}
}
