using System;
using System.Xml;

namespace Velmetia.WS.ServiceGate
{
	/// <summary>
	/// <b>FunctionOutputFileDefinition</b> represents a request for a specific output file.
	/// </summary>
	public sealed class FunctionOutputFileDefinition : IXmlEntity
	{
		/// <summary>
		/// The value of the constant representing the XML element name of the reference file in the document.
		/// </summary>
		internal const string ClassElementName = "outputFile";

		private string _ServerFileName;
		/// <summary>
		/// Server path to the file. This path can is relative to the server <c>Data</c> directory.
		/// </summary>
		public string ServerFileName 
		{ 
			get { return _ServerFileName; } 
			set { _ServerFileName = value; } 
		}

		private bool _ReturnFileContent;
		/// <summary>
		/// A flag specifying whether to return the file content (only lenght and reference are returned if it is <c>false</c>).
		/// </summary>
		public bool ReturnFileContent 
		{ 
			get { return _ReturnFileContent; } 
			set { _ReturnFileContent = value; } 
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FunctionOutputFileDefinition" /> class.
		/// </summary>
		/// <param name="returnFileContent">A flag specifying whether to return the file content.</param>
		public FunctionOutputFileDefinition(bool returnFileContent)
			: this(returnFileContent, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FunctionOutputFileDefinition" /> class.
		/// </summary>
		/// <param name="returnFileContent">A flag specifying whether to return the file content.</param>
		/// <param name="serverFileName">Server path to the file. This path can is relative to the server <c>Data</c> directory.</param>
		public FunctionOutputFileDefinition(bool returnFileContent, string serverFileName)
		{
			// The one-argument constructor leaves ServerFileName null, and Write then omits it.
			ReturnFileContent = returnFileContent;
			ServerFileName = serverFileName;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FunctionOutputFileDefinition" /> class.
		/// </summary>
		public FunctionOutputFileDefinition()
		{
		}

		/// <summary>
		/// Gets the name of the XML element that represents the current class in the serialized XML.
		/// </summary>
		/// <returns></returns>
		public string GetClassElementName()
		{
			// This is the same name as FunctionOutputFile's, so only the place in the document
			// separates a requested file from a returned one.
			return ClassElementName;
		}

		/// <summary>
		/// Serializes the current instance of <see cref="FunctionOutputFileDefinition">output file in a function</see> to the specified <see cref="XmlWriter">XML writer</see>.
		/// </summary>
		/// <param name="writer">The XML writer to which the output file in a function are to be serialized.</param>
		public void Write(XmlWriter writer)
		{
			writer.WriteStartElement(ClassElementName);
			// returnFileContent is always written, even when false. ServerFileName is written only
			// when it is non-empty.
			writer.WriteAttributeString("returnFileContent", XmlGateConvert.FromBoolean(ReturnFileContent));
			if (!String.IsNullOrEmpty(ServerFileName)) writer.WriteAttributeString("serverFileName", ServerFileName);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Initializes the state of the current instance of <see cref="FunctionOutputFileDefinition">output file in a function</see> 
		/// from the specified <see cref="XmlReader">XML reader</see>.
		/// </summary>
		/// <param name="reader">The XML reader from which to obtain the output file in a function.</param>
		public void Read(XmlReader reader)
		{
			XmlReadingSupport.CheckElement(reader, ClassElementName);
			// Attributes are read before moving to the children, while the reader is still on the
			// outputFile element.
			ReturnFileContent = XmlGateConvert.ToBoolean(reader.GetAttribute("returnFileContent"));
			ServerFileName = XmlGateConvert.ToString(reader.GetAttribute("serverFileName"));
			if (XmlReadingSupport.MoveToFirstChildElement(reader))
			{
				int level = reader.Depth;
				while (reader.Depth == level)
				{
					// No child elements are allowed here. Any child at all goes straight to
					// UnexpectedElement.
					switch (reader.Name)
					{ 
						default:
							ThrowHelper.UnexpectedElement(reader);
							break;
					}
				}

				reader.ReadEndElement();
			}
		}
	}
}
