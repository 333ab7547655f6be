using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Collections.Generic;
using System.Collections;
using System.Data;

namespace Velmetia.WS.ServiceGate
{
	/// <summary>
	/// The UserData is a vehicle for passing binary and/or xml fragment data.
	/// It is designed to host arbitrary UTF-8 encoded text passed in a packet.<br />
	/// Unlike <see cref="XmlData"/> the xml fragment content is not mandatory.<br /> If you need to pass some plain text then use the <see cref="SetText"/> method.
	/// For setting xml fragment use <see cref="SetXml"/>. To set a Datastore object you can use <see cref="SetDatastores{T}(IEnumerable{T})"/> method. If you wish
	/// to load a xml text from a stream (e.g. disk) then use <see cref="SetXmlFromStream"/> method.<br />
	/// With all methods that modify the content of the userdata the <see cref="ValueType"/> does change.<br />
	/// Binary content is written with its "Base64Conversion" attribute set to "Yes" and passes as base64 encoded string;
	/// to set binary content use the <see cref="SetBinaryData"/>.<br />
	/// </summary>
	[Serializable]
	public abstract class UserData
	{
		/// <summary>
		/// Starts as an empty array rather than null, so GetBinaryData and IsEmpty work on a fresh
		/// instance, where ValueType reports BinaryData.
		/// </summary>
		private byte[] _BinaryData = new byte[0];
		/// <summary>The xml fragment data is stored in memory stream</summary>
		protected MemoryStream _XmlFragmentData = null;
		/// <summary>
		/// Shared by every instance; the settings are only read after creation, so one copy serves
		/// all readers.
		/// </summary>
		private static readonly XmlReaderSettings _FragmentReaderSettings = _CreateFragmentReaderSettings();
		private static readonly XmlWriterSettings _FragmentWriterSettings = _CreateFragmentWriterSettings();
		/// <summary>
		/// Initializes a new instance. Plain construction is allowed.
		/// </summary>
		protected UserData()
		{			
		}

		/// <summary>
		/// Construction from XmlReader is only for internal usage i.e. called from the Read(XmlReader)
		/// </summary>
		/// <param name="reader"></param>
		internal UserData(XmlReader reader)
		{
			// The element name comes from the subclass through GetClassElementName, so one
			// constructor reads every concrete kind.
			XmlReadingSupport.CheckElement(reader, this.GetClassElementName());
			// The attribute decides how the first text child is read: as base64 when set,
			// otherwise as plain text inside the fragment.
			bool isBase64Conversion = 
		    XmlGateConvert.ToBase64ConversionBoolean(reader.GetAttribute("Base64Conversion"));
			if(XmlReadingSupport.MoveToFirstChildElementOrText(reader))
			{
				// Base64 decoding is used only when the first child is text; an element child is
				// copied into the fragment even when the attribute asks for conversion.
				if(reader.NodeType == XmlNodeType.Text && isBase64Conversion)
				{
					// An empty path marks that no temp file could be made, and the code then falls
					// back to decoding the whole string in memory.
					string tempFilePath = String.Empty;
					try
					{
						tempFilePath = Path.GetTempFileName();
					}
					catch {}
					if(tempFilePath != String.Empty)
					{
						byte[] binaryContent;
						// The decoded bytes are streamed to disk in 4096-byte chunks and then read
						// back whole, so the final array is still built entirely in memory.
						try
						{
							using (FileStream outputStream = File.Create(tempFilePath))
							{
								byte[] readBuffer = new byte[4096];
								int readCount;
								while ((readCount = reader.ReadContentAsBase64(readBuffer, 0, readBuffer.Length)) > 0)
								{
									outputStream.Write(readBuffer, 0, readCount);
								}
							}
							binaryContent = File.ReadAllBytes(tempFilePath);
							SetBinaryData(binaryContent);
						}
						finally
						{
							// Also when decoding throws, so no temp file stays on disk.
							_DeleteTempFile(tempFilePath);
						}
					}
					else SetBinaryData(Convert.FromBase64String(reader.ReadContentAsString()));
				}
				else
				{
					// Remembers the level of the first child, so siblings are copied until the
					// reader climbs back to the UserData end tag.
					int depth = reader.Depth;
					using(XmlWriter fragmentXmlWriter = this.CreateXmlFragmentWriter())
					{
						while (reader.Depth == depth)
						{
							if (reader.NodeType == XmlNodeType.Element)
							{
								using (XmlReader subReader = reader.ReadSubtree())
								{
                                    fragmentXmlWriter.WriteNode(subReader, true);
								}
								// After ReadSubtree is disposed the reader sits on the copied
								// element itself, or on its end tag when it had content, and these
								// two branches move past it in either case.
								if (reader.NodeType == XmlNodeType.Element) reader.Skip(); 
								else reader.ReadEndElement();
							}
							else
							{
								// ReadString takes the text and leaves the reader on the next
								// node, so the depth check can end the loop.
								fragmentXmlWriter.WriteString(reader.ReadString());
							}
						}
					}
				}
			}
			else
			{
				// An element with no content becomes an empty value of the kind its attribute
				// names: an empty byte array or empty text.
				if(isBase64Conversion)
				{
					SetBinaryData(Convert.FromBase64String(String.Empty));
				}
				else 
				{
					SetText(String.Empty);
				}
			}
			// The closing tag is consumed only when it belongs to this element, so the caller's
			// reader ends up after it.
			if(reader.NodeType == XmlNodeType.EndElement && reader.Name == this.GetClassElementName())
				reader.ReadEndElement();
		}

		/// <summary>
		/// Best-effort cleanup: the attributes are reset first so a read-only file can still be
		/// deleted, and any failure is swallowed.
		/// </summary>
		private static void _DeleteTempFile(string tempFilePath)
		{
			try
			{
				FileInfo tempFileInfo = new FileInfo(tempFilePath);
				if(tempFileInfo.Exists)
				{
					tempFileInfo.Attributes = FileAttributes.Normal;
					tempFileInfo.Delete();
				}
			}
			catch {}
		}

		internal abstract string GetClassElementName();
		
		/// <summary>
		/// Gets a value indicating whether this instance is empty.
		/// </summary>
		public bool IsEmpty
		{
			get
			{
			    // Text and XML are both held in the fragment stream, so the fragment counts as
			    // empty only when it yields neither text nor markup.
			    switch (this.ValueType)
			    {
				case UserDataValueType.BinaryData:
					return this.GetBinaryData().Length == 0;
				case UserDataValueType.XmlFragmentData:
					return (string.IsNullOrEmpty(this.GetText()) 
						   && string.IsNullOrEmpty(this.GetXml()));
				// Cannot happen while ValueType has only two outcomes; it guards against future
				// enum values.
				default:
					throw new ArgumentException(
						string.Format("Unsupported value type {0}", this.ValueType));
			    }
			}
		}

		/// <summary> Returns the type of the UserData content. </summary>
		/// <remarks>
		/// The type of the content is not based upon the Base64Conversion attribute.
		/// </remarks>
		public UserDataValueType ValueType
		{
			get
			{
				// The fragment stream being non-null is the only test of the type; every setter
				// goes through ClearData or CreateXmlFragmentWriter to keep this true.
				if (_XmlFragmentData != null)
				{
					return UserDataValueType.XmlFragmentData;
				}
				else
				{
					return UserDataValueType.BinaryData;
				}
			}
		}
		/// <summary> Sets the binary content of this instance. </summary>
		/// <param name="binaryData"> Byte array. </param>
		public void SetBinaryData(byte[] binaryData)
		{
			// Clearing first disposes any fragment stream, so ValueType switches to BinaryData.
			if (binaryData == null) throw new ArgumentNullException("binaryData");
			this.ClearData();
			// The caller's array is stored by reference, so later changes to it show up in this
			// instance.
			this._BinaryData = binaryData;
		}
		/// <summary> Returns a binary content as a byte array. </summary>
		/// <remarks>
		/// If the content type is not binary, an empty array is returned. Check the ValueType
		/// property to find out the content type or use the appropriate Get method.
		/// </remarks>
		public byte[] GetBinaryData()
		{
			return _BinaryData;
		}
		/// <summary> Sets the XML content of this instance. </summary>
		/// <param name="xml"> String containing XML. </param>
		public void SetXml(string xml)
		{
			if (xml == null) throw new ArgumentNullException("xml");
			using(StringReader stringReader = new StringReader(xml))
                using(XmlReader reader = this.CreateReaderInstance(stringReader))
				{
					using(XmlWriter fragmentXmlWriter = this.CreateXmlFragmentWriter())
					{						
						// Skips the XML declaration and any leading nodes the settings ignore;
						// WriteNode then copies each top-level node until the input is used up, so
						// several roots are accepted.
						reader.MoveToContent();
						while (reader.ReadState == ReadState.Interactive)
                            fragmentXmlWriter.WriteNode(reader, false);
                    }
				}
		}

		/// <summary> Sets the text content of this instance. </summary>
		/// <param name="text"> Text string. </param>
		/// <remarks>
		/// Tags inside the string are escaped and can be unescaped using <see cref="GetText"/> method.
		/// </remarks>
		public void SetText(string text)
		{
			if (text == null) throw new ArgumentNullException("text");
			using(XmlWriter fragmentXmlWriter = this.CreateXmlFragmentWriter())
			{
				// WriteString escapes markup characters, so the text is stored as one text node
				// that GetText reads back unescaped.
				fragmentXmlWriter.WriteString(text);
			}
		}

		internal virtual System.Xml.XmlReaderSettings FragmentReaderSettings
		{
			get
			{
			    return _FragmentReaderSettings;
			}
		}
		
		private static System.Xml.XmlReaderSettings _CreateFragmentReaderSettings()
		{
		    XmlReaderSettings retVal = new XmlReaderSettings();
		    retVal.IgnoreComments = true;
		    retVal.IgnoreProcessingInstructions = true;
		    retVal.IgnoreWhitespace = true;
		    // Fragment conformance lets a stored value have several roots or bare text, which
		    // document conformance would reject.
		    retVal.ConformanceLevel = ConformanceLevel.Fragment;
		    return retVal;
		}

		internal static System.Xml.XmlWriterSettings FragmentWriterSettings
		{
			get
			{
			    return _FragmentWriterSettings;
			}
		}
		private static System.Xml.XmlWriterSettings _CreateFragmentWriterSettings()
		{
		    XmlWriterSettings retVal = new XmlWriterSettings();
		    retVal.Indent = false;
		    retVal.ConformanceLevel = ConformanceLevel.Fragment;
            // CloseOutput is false so disposing a fragment writer flushes it but leaves the
            // backing MemoryStream open for later reads.
            retVal.CloseOutput = false;
		    return retVal;
		}

		/// <summary>
		/// Gets the ValueType as XmlDocument. Will throw exception if value is not xml document. Return value is of type XmlDocument.
		/// </summary>
		/// <returns></returns>
		public XmlDocument GetXmlDocument()
		{
			// XmlDocument.Load needs exactly one root element, so text-only or multi-root
			// fragments throw here even though the type check passes.
			if (this.ValueType != UserDataValueType.XmlFragmentData)
				throw new ServiceGateException("Value is not type of xml fragment.");
			XmlDocument retVal = new XmlDocument();
			using (XmlReader reader = this.CreateXmlFragmentReader())
			{
				retVal.Load(reader);
			}
            return retVal;
		}
		
		/// <summary>
		/// Sets the xml fragment to be the user data content.
		/// </summary>
		/// <param name="xmlDocument">The xml document as parameter.</param>
		public void SetXmlDocument(XmlDocument xmlDocument)
		{
			if (xmlDocument == null) throw new ArgumentNullException("xmlDocument");
			using (XmlWriter fragmentXmlWriter = this.CreateXmlFragmentWriter())
			{
			    // Only the document element is copied, so the declaration and any comments or
			    // processing instructions outside the root are dropped.
			    fragmentXmlWriter.WriteNode(new XmlNodeReader(xmlDocument.DocumentElement), false);
			}
		}

		/// <summary>
		/// The XML content of the source will be set to the user data. All the content must be contained in one element.
        /// The <paramref name="stream"/> position will be sought to zero position if it is not so.
		/// </summary>
		/// <param name="stream">A source stream (e.g. disk file).</param>
		public void SetXmlFromStream(Stream stream)
		{
			if(stream == null) throw new ArgumentNullException("stream");
            // Rewinds the stream so the whole XML is read; a stream that cannot seek throws here.
            if (stream.Position > 0L)
            {
                stream.Seek(0L, SeekOrigin.Begin);
            }
			using (XmlWriter writer = this.CreateXmlFragmentWriter())
			{
			    using (XmlReader reader = this.CreateReaderInstance(stream))
    				writer.WriteNode(reader, false);
			}	
		}

		/// <summary>
		/// Returns an XML fragment contained in the UserData instance. Throws exception if the ValuType is not <see cref="UserDataValueType.XmlFragmentData"/>.
		/// </summary>
		public string GetXml()
		{
			if (this.ValueType != UserDataValueType.XmlFragmentData)
				throw new ServiceGateException("Value is not type of xml fragment.");
			StringBuilder xmlAccumulator = new StringBuilder();
			using (XmlWriter writer = XmlWriter.Create(xmlAccumulator, FragmentWriterSettings))
			{
				this._WriteValue(writer);
			}
			return xmlAccumulator.ToString();
		}

		/// <summary>
		/// Returns a text contained in the UserData instance.
		/// </summary>
		public string GetText()
		{
			if (this.ValueType != UserDataValueType.XmlFragmentData)
				throw new ServiceGateException("Value is not type of xml fragment.");
			string retVal;
			using(XmlReader reader = this.CreateXmlFragmentReader())
			{
				reader.MoveToContent();
				retVal = reader.ReadString();
			}
			return retVal;
		}
		   
        /// <summary>
        /// 100 * 1024 * 1024 = 104,857,600 bytes; only arrays larger than this take the temp-file
        /// path when writing.
        /// </summary>
        private const long StreamThreshold = 100L * 1024L * 1024L; // write via FileStream if byte content > 100 MB

		/// <summary>
		/// This method is only for internal usage i.e. called from Write(XmlWriter).
		/// </summary>
		/// <param name="writer">The output XmlWriter.</param>
        internal void Write(XmlWriter writer)
		{
			writer.WriteStartElement(GetClassElementName());
			// Yes or No follows the current ValueType, which is what the reading constructor
			// relies on to decide between base64 and fragment.
			this._WriteBase64ConversionAttribute(writer);
			this._WriteValue(writer);
			writer.WriteEndElement();
		}
		private void _WriteBase64ConversionAttribute(XmlWriter writer)
		{
			string base64ConversionValue = null;
			switch(ValueType)
			{
				case UserDataValueType.XmlFragmentData:
					base64ConversionValue = "No";
					break;
				case UserDataValueType.BinaryData:
					base64ConversionValue = "Yes";
					break;
			}
			writer.WriteAttributeString("Base64Conversion", base64ConversionValue);
		}
		private void _WriteValue(XmlWriter writer)
		{
			switch (this.ValueType)
			{
				case UserDataValueType.XmlFragmentData:
					using(XmlReader reader = this.CreateXmlFragmentReader())
					{
						writer.WriteNode(reader, false);
					}
					return;
				case UserDataValueType.BinaryData:
			    break; // go further
			    default: return;
			}
			// A temp file is created on every binary write, even below the threshold, and is
			// removed again in the else branch.
			string tempFilePath = String.Empty;
			try
			{
				tempFilePath = Path.GetTempFileName();
			}
			catch {}
			// Above the threshold the bytes go out in 4096-byte base64 chunks instead of one
			// base64 string, which would be about a third larger than the array.
			if(_BinaryData.Length > StreamThreshold && tempFilePath != String.Empty)
			{
				try
				{
					File.WriteAllBytes(tempFilePath, _BinaryData);
					using (FileStream fs = File.OpenRead(tempFilePath))
					{
						byte[] wrBuffer = new byte[4096];
						int countRead;
						while ((countRead = fs.Read(wrBuffer, 0, wrBuffer.Length)) > 0)
						{
							writer.WriteBase64(wrBuffer, 0, countRead);
						}
					}
				}
				finally
				{
					_DeleteTempFile(tempFilePath);
				}
			}
			else
			{
				// Removes the file that GetTempFileName created, since this branch does not use
				// it.
				if (tempFilePath != String.Empty) _DeleteTempFile(tempFilePath);
				writer.WriteString(Convert.ToBase64String(_BinaryData));
			}
		}

		/// <summary>
		/// Returns a XmlReader that allows you to read the Xml fragment data. Throws exception if the ValuType is not <see cref="UserDataValueType.XmlFragmentData"/>.
		/// </summary>
		/// <returns></returns>
		public XmlReader CreateXmlFragmentReader()
		{
			if (this.ValueType != UserDataValueType.XmlFragmentData)
				throw new ServiceGateException("Value is not type of xml fragment.");
			// Rewinds the shared stream first, so each reader starts at the beginning; a reader
			// and a writer open on the same stream at once disturb each other's position.
			_XmlFragmentData.Seek(0, SeekOrigin.Begin);
            return this.CreateReaderInstance(_XmlFragmentData);
		}

		/// <summary>
		/// Converts a stream to XmlReader using internal non-public XmlReaderSettings.
		/// </summary>
		/// <param name="stream">The souurce binary stream.</param>
		/// <returns>The result XmlReader to be used outside.</returns>
		internal virtual XmlReader CreateReaderInstance(Stream stream)
		{
		    return XmlReader.Create(stream, this.FragmentReaderSettings);
		}

		/// <summary>
		/// Converts a TextReader to XmlReader using internal non-public XmlReaderSettings.
		/// </summary>
		/// <param name="textReader">A source TextReader.</param>
		/// <returns>The result XmlReader to be used outside.</returns>
		internal virtual XmlReader CreateReaderInstance(TextReader textReader)
		{
		    return XmlReader.Create(textReader, this.FragmentReaderSettings);
		}

		/// <summary>
		/// Returns a XmlWriter that allows you to write the Xml fragment data.
		/// </summary>
		/// <returns></returns>
		public XmlWriter CreateXmlFragmentWriter()
		{
			// Any earlier binary or fragment content is discarded before the new stream is made,
			// so every writer from here starts empty.
			this.ClearData();
			_XmlFragmentData = new MemoryStream();
			return XmlWriter.Create(_XmlFragmentData, FragmentWriterSettings);
		}

		/// <summary>
		/// Returns a XmlWriter to allow you to append data to the existing Xml fragment in the user data instance. It is your responsibility that the
		/// result XML fragment remain well-formed.<br />
		/// If the <see cref="ValueType"/> not equal to <see cref="UserDataValueType.XmlFragmentData"/> than the result is same as for <see cref="CreateXmlFragmentWriter"/> method.
		/// </summary>
		/// <returns></returns>
		public XmlWriter GetXmlFragmentWriter()
		{
			if (_XmlFragmentData == null)
			{
				return CreateXmlFragmentWriter();
			}
			else
			{
				// Appending goes to the end of the existing bytes; nothing checks that the
				// combined fragment is still well-formed.
				_XmlFragmentData.Seek(0, SeekOrigin.End);
				return XmlWriter.Create(_XmlFragmentData, FragmentWriterSettings);
			}
		}
		
		/// <summary>
		/// Call this method to wipe content of the UserData instance.
		/// </summary>
		public void ClearData()
		{
			_BinaryData = new byte[0];
			if (_XmlFragmentData != null)
			{
				// Disposing and then nulling the stream is what makes ValueType fall back to
				// BinaryData.
				_XmlFragmentData.Dispose();
				_XmlFragmentData = null;
			}
		}

		/// <summary>
		/// Adds Datastore(s) to the xml fragment wrapped by the UserData instance. Any existing content is overwritten.
		/// </summary>
		/// <typeparam name="T">Type of the Datastore element.</typeparam>
		/// <param name="tables">List of elements to write to the xml fragment.</param>
		public void SetDatastores<T>(IEnumerable<T> tables) where T : DataTable, new()
		{
			using (XmlWriter writer = this.CreateXmlFragmentWriter())
			{
				DatastoreWriter<T> dsWriter = new DatastoreWriter<T>(true);
				dsWriter.WriteDatastores(writer, tables);
			}
		}

		/// <summary>
		/// Gets the datastores from the <see cref="UserData"/> instance (the xml fragment is parsed).
		/// </summary>
		/// <typeparam name="T">Type of the requested Datastore element.</typeparam>
		/// <returns>The result list with Datastore objects.</returns>
		public DatastoreList<T> GetDatastores<T>() where T : DataTable, new()
		{
			DatastoreList<T> retVal;
			using (XmlReader reader = this.CreateXmlFragmentReader())
			{
				reader.MoveToContent();
				// Only the first top-level element is checked; content with any other root throws.
				if (reader.Name == "Datastores")
				{
					DatastoreReader<T> dsReader = new DatastoreReader<T>();
					retVal = dsReader.ReadDatastores(reader);
				}
				else
				{
					throw new ServiceGateException("Datastores element not found in XML fragment.");
				}
			}
			return retVal;
		}
	}
}
