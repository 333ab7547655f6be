using System.Xml;

namespace Velmetia.WS.ServiceGate
{
	/// <summary>
	/// Values of the report arguments (parameters) of a <see cref="PrintRequest"/>.
	/// </summary>
	public sealed class ReportArgumentList : ArgumentList
	{
		/// <summary>
		/// Creates an empty list.
		/// </summary>
		public ReportArgumentList()
		{
		}

		/// <summary>
		/// Reads an "arguments" element.
		/// </summary>
		internal ReportArgumentList(XmlReader reader)
		{
			Read(reader);
		}
	}
}
