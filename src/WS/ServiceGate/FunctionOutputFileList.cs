using System.Xml.Serialization;
using Velmetia.Xml.Datastore;

namespace Velmetia.WS.ServiceGate
{
	/// <summary>
	/// <b>FunctionOutputFileList</b> is a collection of <see cref="FunctionOutputFile">output file</see> objects.
	/// </summary>
	public sealed class FunctionOutputFileList : EntityList<FunctionOutputFile>
	{
		/// <summary>
		/// The element name of the function output file list element inside the document.
		/// </summary>
		internal const string ClassElementName = "outputFiles";

		/// <summary>
		/// Gets the name of the XML element that represents the current class in the serialized XML.
		/// </summary>
		/// <returns></returns>
		public override string GetClassElementName()
		{
			// This is the same name as FunctionOutputFileDefinitionList's, so the surrounding
			// document decides which list type reads an outputFiles element.
			return ClassElementName;
		}
	}
}
