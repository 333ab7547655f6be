using System;
using System.Xml;

namespace Velmetia.WS.ServiceGate
{
	/// <summary>
	/// String identification of one ClientFunction that may be run during a workflow redirect
	/// (also a definition with the workflow id_attribute).
	/// </summary>
	public sealed class WorkflowFunctionDefinition : IXmlEntity
	{
		/// <summary>
		/// The element name of the function definition inside the "functions" element.
		/// </summary>
		internal const string ClassElementName = "function";

		private string _Name;
		/// <summary>
		/// String identification of the ClientFunction.
		/// </summary>
		public string Name
		{
			get { return _Name; }
			set { _Name = value; }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="WorkflowFunctionDefinition" /> class.
		/// </summary>
		public WorkflowFunctionDefinition()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="WorkflowFunctionDefinition" /> class.
		/// </summary>
		/// <param name="name">String identification of the ClientFunction.</param>
		public WorkflowFunctionDefinition(string name)
		{
			Name = name;
		}

		/// <summary>
		/// Gets the name of the XML element that represents the current class in the serialized XML.
		/// </summary>
		/// <returns></returns>
		public string GetClassElementName()
		{
			return ClassElementName;
		}

		/// <summary>
		/// Writes the "function" element with its name attribute.
		/// </summary>
		/// <param name="writer">The XML writer.</param>
		public void Write(XmlWriter writer)
		{
			writer.WriteStartElement(ClassElementName);
			writer.WriteAttributeString("name", XmlGateConvert.ToString(Name));
			writer.WriteEndElement();
		}

		/// <summary>
		/// Reads the "function" element and leaves the reader on the next sibling or on the parent's end tag.
		/// </summary>
		/// <param name="reader">The XML reader.</param>
		public void Read(XmlReader reader)
		{
			XmlReadingSupport.CheckElement(reader, ClassElementName);
			Name = reader.GetAttribute("name");
			XmlReadingSupport.SkipCurrentElement(reader);
		}
	}

	/// <summary>
	/// <b>WorkflowFunctionDefinitionList</b> is a collection of <see cref="WorkflowFunctionDefinition">ClientFunction definitions</see>
	/// allowed for a workflow action (see <see cref="RunWorkflowActionRequest.Functions"/>).
	/// </summary>
	public sealed class WorkflowFunctionDefinitionList : EntityList<WorkflowFunctionDefinition>
	{
		/// <summary>
		/// The element name of the function definition list inside the document.
		/// </summary>
		internal const string ClassElementName = "functions";

		/// <summary>
		/// Gets the name of the XML element that represents the current class in the serialized XML.
		/// </summary>
		/// <returns></returns>
		public override string GetClassElementName()
		{
			return ClassElementName;
		}
	}
}
