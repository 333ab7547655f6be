using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace Velmetia.WS.ServiceGate
{
	/// <summary>
	/// Gateway definition of one internal file as input for a function.
	/// </summary>
	[Serializable]
	public sealed class InputFile
	{
		internal const string CLASS_ELEMENT_NAME = "INPUTFILE";
		private const string ATTRIBUTE_FILE_ID = "fileId";
		private const string ATTRIBUTE_FILE_SIZE = "fileSize";
		private const string ATTRIBUTE_CONTENT = "content";
		private const string ATTRIBUTE_IS_LAST_CONTENT = "isLastContent";
		private const string CLIENT_CONTENT_CRC = "clientContentCrc";
		private const string ATTRIBUTE_SERVER_FILE_TEMP_PATH = "serverFileTempPath";

		/// <summary>
		/// FileId
		/// </summary>
		public string FileId { get; set; }

		/// <summary>
		/// Checksum of the content on the server side.
		/// </summary>
		internal string ServerContentCRC { get; set; }

		/// <summary>
		/// Checksum of the content on the client side.
		/// </summary>
		public string ClientContentCRC { get; set; }

		/// <summary>
		/// Path to the temporary file on the server.
		/// </summary>
		public string ServerFileTempPath { get; set; }

		/// <summary>
		/// With these defaults an unset instance counts as a single, final chunk with no size and
		/// no content.
		/// </summary>
		public long FileSize { get; set; } = 0;

		public byte[] Content { get; set; } = null;

		public bool IsLastContent { get; set; } = true;

		public InputFile()
		{
		}

		internal InputFile(XmlReader reader)
		{
			_InitFromReader(reader);
		}

		/// <summary>
		/// This runs after reading. A missing fileId, a missing or non-positive fileSize, or a
		/// missing content attribute throws. Write skips those attributes when they are unset, so
		/// such an instance cannot be read back.
		/// </summary>
		private void _CheckProperties()
		{
			if (String.IsNullOrEmpty(FileId))
				throw new ArgumentException("Property FieldId have to be set.");

			if (FileSize <= 0)
				throw new ArgumentException("Property FileSize have to be greater then 0.");

			if (Content == null)
				throw new ArgumentException("Property Content have to be set.");
		}

		/// <summary>
		/// This appends Content to the temporary file as one chunk. Without a ServerFileTempPath
		/// nothing is written. Content must be non-null when a path is set.
		/// </summary>
		public void WriteContentToFile()
		{
			// if ServerFileTempPath is Null we have no Temp file -> all Content is in memory
			if (!String.IsNullOrEmpty(ServerFileTempPath))
			{
				if (Content.Length > 0)
				{
					// OpenWrite does not truncate, so seeking to the end places this chunk after
					// those already written.
					using (FileStream fs = File.OpenWrite(this.ServerFileTempPath))
					{
						fs.Seek(fs.Length, SeekOrigin.Begin);
						fs.Write(this.Content, 0, this.Content.Length);
					}
				}
				else
				{
					// An empty chunk still makes sure a file exists at the path.
					if (!File.Exists(this.ServerFileTempPath))
					{
						using (File.OpenWrite(this.ServerFileTempPath)) { }
					}
				}
			}
		}

		/// <summary>
		/// Calculate CRC from file
		/// </summary>
		/// <param name="fileName">Path to file</param>
		/// <returns>MD5 CRC</returns>
		public static string CalculateCrc(string fileName)
		{
			// A null, empty or missing path gives an empty string instead of an exception.
			if (String.IsNullOrEmpty(fileName))
				return String.Empty;

			if (!File.Exists(fileName))
				return String.Empty;

			using (FileStream file = File.OpenRead(fileName))
			using (var md5 = MD5.Create())
			{
				return CalculateCrc(file, md5);
			}
		}

		/// <summary>
		/// Calculate CRC from Stream
		/// </summary>
		/// <param name="content">Stream with the content</param>
		/// <returns>MD5 CRC</returns>
		public static string CalculateCrc(System.IO.Stream content)
		{
			if (content == null)
				return String.Empty;

			using (var md5 = MD5.Create())
			{
				return CalculateCrc(content, md5);
			}
		}

		private static string CalculateCrc(System.IO.Stream content, HashAlgorithm algorithm)
		{
			if (content == null)
				return String.Empty;

			if (algorithm == null)
				return String.Empty;

			StringBuilder sb = new StringBuilder();
			// The buffered wrapper is not disposed: that would close the caller's stream.
			var bufferedStream = new BufferedStream(content, 1024 * 32);
			// Each hash byte becomes two lowercase hex digits. MD5's 16 bytes give 32 characters;
			// byte 0x0A appends "0a".
			foreach (byte b in algorithm.ComputeHash(bufferedStream))
			{
				sb.AppendFormat("{0:x2}", b);
			}
			return sb.ToString();
		}

		private void _InitFromReader(XmlReader reader)
		{
			XmlReadingSupport.CheckElement(reader, CLASS_ELEMENT_NAME);
			_ReadAttributes(reader);
			_CheckProperties();
		}

		private void _ReadAttributes(XmlReader reader)
		{
			if (!reader.HasAttributes) return;
			while (reader.MoveToNextAttribute())
			{
				string value = reader.Value;
				// Unknown attribute names are ignored.
				switch (reader.Name)
				{
					case ATTRIBUTE_FILE_ID:
						FileId = value;
						break;
					case ATTRIBUTE_FILE_SIZE:
						// An empty fileSize keeps the default 0, which _CheckProperties then
						// rejects.
						if (!String.IsNullOrEmpty(value)) FileSize = Int64.Parse(value, InternalCultureInfo.Current);
						break;
					case ATTRIBUTE_CONTENT:
						// Invalid base64 throws FormatException.
						Content = Convert.FromBase64String(value);
						break;
					case ATTRIBUTE_SERVER_FILE_TEMP_PATH:
						ServerFileTempPath = value;
						break;
					case ATTRIBUTE_IS_LAST_CONTENT:
						// Boolean.Parse accepts only "true" or "false" in any case and throws on
						// anything else, including an empty value.
						IsLastContent = Boolean.Parse(value);
						break;
					case CLIENT_CONTENT_CRC:
						ClientContentCRC = value;
						break;
				}
			}
			reader.MoveToElement(); // Moves the reader back to the element node.
		}

		/// <summary>
		/// Writes the elements
		/// </summary>
		/// <param name="writer">Writer to the XML</param>
		public void Write(XmlWriter writer)
		{
			writer.WriteStartElement(CLASS_ELEMENT_NAME);
			WriteIdentificationAttributes(writer);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes the identification attributes.
		/// </summary>
		/// <param name="writer">The XML writer to which the record data are to be serialized.</param>
		internal void WriteIdentificationAttributes(XmlWriter writer)
		{
			if (FileId != null) writer.WriteAttributeString(ATTRIBUTE_FILE_ID, XmlGateConvert.ToString(FileId));
			if (FileSize > 0) writer.WriteAttributeString(ATTRIBUTE_FILE_SIZE, XmlGateConvert.ToString(FileSize));
			if (Content != null) writer.WriteAttributeString(ATTRIBUTE_CONTENT, XmlGateConvert.ToString(System.Convert.ToBase64String(Content)));
			if (ServerFileTempPath != null) writer.WriteAttributeString(ATTRIBUTE_SERVER_FILE_TEMP_PATH, XmlGateConvert.ToString(ServerFileTempPath));
			// IsLastContent is always written so that false survives the trip, since the reader's
			// default is true.
			writer.WriteAttributeString(ATTRIBUTE_IS_LAST_CONTENT, XmlGateConvert.ToString(this.IsLastContent));
			if (!string.IsNullOrEmpty(ClientContentCRC)) writer.WriteAttributeString(CLIENT_CONTENT_CRC, XmlGateConvert.ToString(this.ClientContentCRC));
		}
	}
}
