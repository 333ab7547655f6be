using System.Xml.Serialization;
using Velmetia.Xml.Datastore;

namespace Velmetia.WS.ServiceGate
{
	/// <summary>
	/// <b>FunctionStoredProcedureResultItemList</b> is a collection of <see cref="FunctionStoredProcedureResultItem">stored procedure item result</see> objects.
	/// </summary>
	public sealed class FunctionStoredProcedureResultItemList : EntityList<FunctionStoredProcedureResultItem>
	{
		/// <summary>
		/// The element name of the stored procedure result item list element inside the document.
		/// </summary>
		internal const string ClassElementName = "items";

		/// <summary>
		/// Gets the name of the XML element that represents the current class in the serialized XML.
		/// </summary>
		/// <returns></returns>
		public override string GetClassElementName()
		{
			// FunctionStoredProcedureResult.Read switches on this constant, so changing it changes
			// which child element that parent accepts.
			return ClassElementName;
		}

	}
}
