/*
 * Moves an XmlReader through ServiceGate XML and reads element values. The Check methods validate
 * the reader's position and throw without moving it. The Move methods scan forward to the root
 * start or end tag or to a first child. SkipCurrentElement and the text readers stop on the next
 * sibling start tag or the parent's end tag, so a caller looping while reader.Depth stays the same
 * visits children one by one.
 */
namespace Velmetia.WS.ServiceGate
{
	using System;
	using System.Xml;
	using System.IO;

	/// <summary>
	/// Poskytuje pomocné metody pro načítání XML s podporou tříd ServiceGate.
	/// </summary>
	public static class XmlReadingSupport
	{
		#region Internal methods and elements

		/// <summary>
		/// Checks run in order, so a reader that is null, not yet started, or on a non-element node
		/// fails before the name is compared; the name check uses the qualified Name, prefix
		/// included.
		/// </summary>
		internal static void CheckElement(XmlReader reader, string expectedElementName)
		{
			if (reader == null) throw new ArgumentNullException(nameof(reader));
			if (reader.ReadState != ReadState.Interactive) throw new ArgumentException("Current ReadState is not Interactive.", nameof(reader));
			if (reader.NodeType != XmlNodeType.Element) throw new ArgumentException("Current XmlNodeType is not Element.", nameof(reader));
			if (reader.Name != expectedElementName) throw new ArgumentException(string.Format("Current Name is not {0}, but {1}", expectedElementName, reader.Name), nameof(reader));
		}

		internal static void CheckXsdSchemaElement(XmlReader reader)
		{
			if (reader.LocalName != "schema" || reader.NamespaceURI != "http://www.w3.org/2001/XMLSchema")
				throw new ServiceGateException("The XmlReader is not positioned on the schema element with the propper namespace.");
		}

		internal static void CheckDepth(XmlReader reader, int expectedDepth)
		{
			if (reader.Depth != expectedDepth) throw new ArgumentException(string.Format("Current Depth is not {0}.", expectedDepth.ToString()), nameof(reader));
		}
		
		internal static void CheckNodeType(XmlReader reader, XmlNodeType expectedNodeType)
		{
			if (reader.NodeType != expectedNodeType) throw new ArgumentException(string.Format("Current NodeType is not {0}.", expectedNodeType.ToString()), nameof(reader));
		}

		/// <summary>
		/// Any exception from MoveToRootElement, including the InvalidOperationException at end of
		/// input, is returned through exception instead of being thrown.
		/// </summary>
		internal static bool TryMoveToRootElement(XmlReader reader, out Exception exception)
		{
			exception = null;
			try
			{
				MoveToRootElement(reader);
				return true;
			}
			catch (Exception ex)
			{
				exception = ex;
				return false;
			}
		}

		internal static void MoveToRootElement(XmlReader reader)
		{
			// A reader already on a depth-0 start tag is not moved. Otherwise nodes are read until
			// one is found, and reaching the end of input throws InvalidOperationException.
			if (reader.NodeType == XmlNodeType.Element && reader.Depth == 0) 
				return;
			
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element && reader.Depth == 0) 
					return;
			}

			throw new InvalidOperationException();
		}
		
		internal static void MoveToRootEndElement(XmlReader reader)
		{
			if (reader.NodeType == XmlNodeType.EndElement && reader.Depth == 0) 
				return;
			
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.EndElement && reader.Depth == 0) 
					return;
			}

			throw new InvalidOperationException();
		}

		internal static bool MoveToFirstChildElementOrText(XmlReader reader)
		{
			return _MoveToFirstChildElement_Text(reader, true);
		}

		/// <summary>
		/// Find first chid element and set Reader position to them.
		/// </summary>
		/// <param name="reader">Reader position to their elements for capturing of the element.</param>
		/// <returns>True if child exits, or false if not.</returns>
		public static bool MoveToFirstChildElement(XmlReader reader)
		{
			return _MoveToFirstChildElement_Text(reader, false);
		}
		
		private static bool _MoveToFirstChildElement_Text(XmlReader reader, bool includeTextNodeType)
		{
			int currentElementDepth;
			// An attribute node reports a depth one greater than its owning element, hence the
			// subtraction; any other non-element node type is rejected.
			if (reader.NodeType == XmlNodeType.Attribute)
			{
				currentElementDepth = reader.Depth - 1;
			}
			else if (reader.NodeType == XmlNodeType.Element)
			{
				currentElementDepth = reader.Depth;
			}
			else throw new ServiceGateException(string.Format("Unexpected NodeType '{0}'", reader.NodeType.ToString()));

			// Every path leaves the loop after one node. A child element, or text when
			// includeTextNodeType is set, returns true. The element's own end tag is consumed and
			// false is returned. Any other node, such as kept whitespace or the sibling after an
			// empty <a/>, returns false with the reader on it.
			while (reader.Read())
			{
				if (reader.Depth == currentElementDepth + 1)
				{
					if (reader.NodeType == XmlNodeType.Element)
						return true;
					if (includeTextNodeType && reader.NodeType == XmlNodeType.Text)
						return true;
				}
				if (reader.Depth == currentElementDepth && reader.NodeType == XmlNodeType.EndElement)
				{
					reader.ReadEndElement();
					break;
				}
				break;
			}

			return false;
		}

		/// <summary>
		/// Skips current element to their last end element.
		/// </summary>
		/// <param name="reader">Reader position to end element of the element after calling of the method.</param>
		/// <exception cref="System.InvalidOperationException">XmlReader state is changed.</exception>
		public static void SkipCurrentElement(XmlReader reader)
		{
			int currentElementDepth;

			// On a start tag that element is skipped; on any other node, such as text inside an
			// element, the containing element one level up is skipped.
			if (reader.NodeType == XmlNodeType.Element)
				currentElementDepth = reader.Depth;
			else
				currentElementDepth = reader.Depth - 1;

			// Stops on the next sibling start tag or the parent's end tag, not on the skipped
			// element's end tag. E.g. for <p><a><x/></a><b/></p> with the reader on a, the reads
			// pass x and </a> and stop on b.
			while (reader.Read())
			{
				if (reader.Depth == currentElementDepth && reader.NodeType == XmlNodeType.Element)
					return;
				if (reader.Depth == (currentElementDepth - 1) && reader.NodeType == XmlNodeType.EndElement)
					return;
			}

			if (reader.ReadState == ReadState.EndOfFile) // Během načítání již došlo k ukončení.
				return;

			throw new InvalidOperationException();
		}

		#endregion Internal methods and elements related with XmlReader

		#region Internal methods and elements related with/for data conversion to instances of XSD enumerations

		internal static object ReadTextOrRecord(XmlReader reader)
		{
			// The name is saved before reading because the reader has moved past the element by
			// the time the error message is built.
			string elementName = reader.Name;

			object value = _ReadTextOrRecord(reader, null);
			if (value == null) throw new ServiceGateException(string.Format("Element «{0}» has no value or RECORD child element.", elementName));
			return value;
		}

		internal static object ReadTextOrRecord(XmlReader reader, object defaultValue)
		{
			return _ReadTextOrRecord(reader, defaultValue);
		}

		private static object _ReadTextOrRecord(XmlReader reader, object defaultValue)
		{
			CheckNodeType(reader, XmlNodeType.Element);
			object value = defaultValue;
			int readElementDepth = reader.Depth;
			// Each non-empty text or whitespace child, and each RECORD, INPUTFILE or dateTime
			// child, replaces the value, so the last one wins. E.g. <v>12</v><w/> yields "12":
			// </v> at the element's own depth does not stop the loop, and the reader stops on w.
			while (reader.Read())
			{
				if (reader.Depth == (readElementDepth + 1))
				{
					if (reader.NodeType == XmlNodeType.Text || reader.NodeType == XmlNodeType.Whitespace)
					{
						if (!string.IsNullOrEmpty(reader.Value))
							value = reader.Value;
					}
					else if (reader.NodeType == XmlNodeType.Element && reader.Name == "RECORD")
						value = new DataRecord(reader);
					else if (reader.NodeType == XmlNodeType.Element && reader.Name == "INPUTFILE")
						value = new InputFile(reader);
					else if (reader.NodeType == XmlNodeType.Element && reader.Name == "dateTime")
						value = new FilterDateTime(reader);
				}
				if (_IsNextElement(reader, readElementDepth))
				{
					break;
				}
			}
			return value;
		}

		/// <summary>
		/// True on a sibling start tag at the read element's depth, or on the parent's end tag one
		/// level up, which is where the read element's content is finished.
		/// </summary>
		private static bool _IsNextElement(XmlReader reader, int baseDepth)
		{
			if (reader.Depth == baseDepth && reader.NodeType == XmlNodeType.Element)
				return true;
			else if (reader.Depth == (baseDepth - 1) && reader.NodeType == XmlNodeType.EndElement)
				return true;
			else
				return false;
		}

		/// <summary>
		/// Reads text (or empty value) from element. If RECORD element is founded, exception is thrown.
		/// </summary>
		/// <param name="reader">Instance of XmlReader</param>
		/// <param name="defualtValue">Value which will be returned if no text (non-RECORD) value is founded.</param>
		/// <returns></returns>
		public static string ReadText(XmlReader reader, string defualtValue)
		{
			object value = _ReadTextOrRecord(reader, defualtValue);
			if (value is DataRecord) throw new ServiceGateException("Text value type was expected, but was RECORD element.");
			return (string)value;
		}

		public static string ReadText(XmlReader reader)
		{
			string elementName = reader.Name;

			object value = _ReadTextOrRecord(reader, null);
			if (value == null) throw new ServiceGateException(string.Format("Element «{0}» has no value or RECORD child element.", elementName));
			if (value is DataRecord) throw new ServiceGateException(string.Format("Text value type was expected in «{0}» element, but was RECORD element.", elementName));
			return (string)value;
		}

		#endregion Internal methods and elements related with/for data conversion to instances of XSD enumerations

		internal static XmlReader CreateReaderFromString(string xml, XmlReaderSettings settings)
		{
			StringReader sr = new StringReader(xml);
			return XmlReader.Create(sr, settings);
		}
	}
}
