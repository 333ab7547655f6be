using System.Xml;
using System.Linq.Expressions;

namespace Velmetia.WS.ServiceGate
{
	/// <summary>
	/// <b>InputFunctionParamsRowList</b> is a list containing rows of <see cref="InputFunctionParamsRow">input function params row rows</see>.
	/// </summary>
	public sealed class InputFunctionParamsRowList : ServiceGateList<InputFunctionParamsRow>
	{
		/// <summary>
		/// The value of this constant is '<c>rows</c>'.
		/// </summary>
		internal const string ClassElementName = "rows";

		/// <summary>
		/// Write an InputFunctionParamsRow to an XML writer
		/// </summary>
		/// <param name="writer">The XML writer to write to</param>
		internal void Write(XmlWriter writer)
		{
			// The rows element is written even when there are no rows. InputFunctionParams.Write
			// skips this call for empty params.
			writer.WriteStartElement(ClassElementName);
			foreach (InputFunctionParamsRow row in this) row.Write(writer);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="InputFunctionParamsRowList" /> class.
		/// </summary>
		/// <param name="reader">The XML reader from which to obtain the function params rows.</param>
		internal InputFunctionParamsRowList(XmlReader reader)
		{
			XmlReadingSupport.CheckElement(reader, ClassElementName);
			if (XmlReadingSupport.MoveToFirstChildElement(reader))
			{
				int level = reader.Depth;
				while (reader.Depth == level)
				{
					// Rows keep document order. Any other child name goes to UnexpectedElement.
					if (reader.Name == "row") Add(new InputFunctionParamsRow(reader));
					else ThrowHelper.UnexpectedElement(reader, "row");
				}

				reader.ReadEndElement();
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="InputFunctionParamsRowList" /> class.
		/// </summary>
		public InputFunctionParamsRowList()
		{
		}
	}
}
