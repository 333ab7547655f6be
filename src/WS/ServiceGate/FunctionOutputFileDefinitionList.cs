namespace Velmetia.WS.ServiceGate
{
	/// <summary>
	/// <b>FunctionOutputFileDefinitionList</b> is a collection of <see cref="FunctionOutputFileDefinition">output file definition</see> objects.
	/// </summary>
	public sealed class FunctionOutputFileDefinitionList : EntityList<FunctionOutputFileDefinition>
	{
		/// <summary>
		/// The element name of the function output file definition list element inside the document.
		/// </summary>
		internal const string ClassElementName = "outputFiles";

		/// <summary>
		/// Gets the name of the XML element that represents the current class in the serialized XML.
		/// </summary>
		/// <returns></returns>
		public override string GetClassElementName()
		{
			// This is the same name as FunctionOutputFileList's, so the surrounding document
			// decides which list type reads an outputFiles element.
			return ClassElementName;
		}
	}
}
