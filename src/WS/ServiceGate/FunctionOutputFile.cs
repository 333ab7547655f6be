using System;
using System.Xml;

namespace Velmetia.WS.ServiceGate
{
	/// <summary>
	/// <b>FunctionOutputFile</b> represents a single file result of a function execution.
	/// </summary>
	/// <remarks>
	/// <para>
	/// <b>ServerFileName</b> contains path to the file generated on the server side in the context of the function execution.
	/// </para>
	/// <para>
	/// <b>FileContent</b> may be left empty when the client is started under the same user on a network drive as the server or the server
	/// is generating the file to the client's local directory or the function has not been told to return the file content.
	/// </para>
	/// <para>
	/// The purpose of this class is to return all the files requested by the client in <see cref="RunFunctionRequest">function request</see>.
	/// </para>
	/// </remarks>
	public sealed class FunctionOutputFile : IXmlEntity
	{
		/// <summary>
		/// The element name of the function output file element inside the document.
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

		private byte[] _FileContent;
		/// <summary>
		/// The contents of the referenced file.
		/// </summary>
		public byte[] FileContent 
		{ 
			get { return _FileContent; } 
			set { _FileContent = value; } 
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
		/// Serializes the current instance of <see cref="FunctionOutputFile">output file in a function</see> to the specified <see cref="XmlWriter">XML writer</see>.
		/// </summary>
		/// <param name="writer">The XML writer to which the output file in a function are to be serialized.</param>
		public void Write(XmlWriter writer)
		{
			// FunctionOutputFileDefinition uses the same element name, so the position in the
			// document decides which type reads it.
			writer.WriteStartElement(ClassElementName);
			if (!String.IsNullOrEmpty(ServerFileName)) writer.WriteAttributeString("serverFileName", ServerFileName);
			if (FileContent != null)
			{
				writer.WriteStartElement("fileContent");
				writer.WriteString(XmlGateConvert.FromBytes(FileContent));
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Initializes the state of the current instance of <see cref="FunctionOutputFile">function output file</see> 
		/// from the specified <see cref="XmlReader">XML reader</see>.
		/// </summary>
		/// <param name="reader">The XML reader from which to obtain the output file in a function.</param>
		public void Read(XmlReader reader)
		{
			XmlReadingSupport.CheckElement(reader, ClassElementName);
			// Attributes are read before moving to the children, while the reader is still on the
			// outputFile element.
			ServerFileName = XmlGateConvert.ToString(reader.GetAttribute("serverFileName"));
			if (XmlReadingSupport.MoveToFirstChildElement(reader))
			{
				int level = reader.Depth;
				// The loop ends only when the reader leaves the child depth, so every case must
				// move the reader past its element.
				while (reader.Depth == level)
				{
					switch (reader.Name)
					{
						// A repeated fileContent element with text overwrites the earlier content.
						case "fileContent":
							string fileContent = XmlReadingSupport.ReadText(reader, null);
							// Empty text counts as absent and leaves FileContent null rather than
							// an empty array.
							if (!String.IsNullOrEmpty(fileContent))
								FileContent = Convert.FromBase64String(fileContent);
							break;

						default:
							ThrowHelper.UnexpectedElement(reader, "fileContent");
							break;
					}
				}

				// This consumes the closing outputFile tag and runs only when a child element was
				// found.
				reader.ReadEndElement();
			}
		}

		/// <summary>
		/// Saves the <see cref="FileContent">FileContent</see> to the specified file.
		/// </summary>
		/// <param name="fileName">The destination file name.</param>
		public void Save(string fileName)
		{
			ThrowHelper.CheckArgumentNull(fileName, "fileName");
			// A null array is rejected instead of producing an empty file.
			if (FileContent == null)
			{
				throw new ServiceGateException(
					"File content cannot be saved because FileContent array is null.");
			}
			FileSupport.WriteAllBytes(fileName, FileContent);
		}
	}
}
