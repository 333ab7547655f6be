using System.Xml;

namespace Velmetia.WS.ServiceGate
{
	/// <summary>
	/// Response of the <see cref="PrintRequest"/>. When the report was printed to a file, it holds the
	/// file in <see cref="OutputFile"/>, with its content if <see cref="PrintRequest.ReturnFileContent"/> was set.
	/// </summary>
	public sealed class PrintResponse : ServiceGateResponse
	{
		/// <summary>
		/// Returns the name of the element which identifies the message.
		/// </summary>
		public const string RootElementName = "PRINTRESULT";

		/// <summary>
		/// Returns the name of the element which identifies the message.
		/// </summary>
		public override string GetRootElementName() { return RootElementName; }

		private FunctionOutputFile _OutputFile;
		/// <summary>
		/// The printed file; null when the report went to a printer.
		/// </summary>
		public FunctionOutputFile OutputFile
		{
			get { return _OutputFile; }
			set { _OutputFile = value; }
		}

		/// <summary>
		/// Constructs a new instance of PrintResponse.
		/// </summary>
		public PrintResponse()
		{
		}

		internal override void ReadMessageContent(XmlReader reader)
		{
			// A failed response carries only the error.
			if (State == ResponseState.Failure)
			{
				ReadFailureMessage(reader);
				return;
			}

			if (XmlReadingSupport.MoveToFirstChildElement(reader))
			{
				int depth = reader.Depth;
				while (reader.Depth == depth)
				{
					switch (reader.Name)
					{
						case FunctionOutputFile.ClassElementName:
							OutputFile = new FunctionOutputFile();
							OutputFile.Read(reader);
							break;
						default:
							XmlReadingSupport.SkipCurrentElement(reader);
							break;
					}
				}
				reader.ReadEndElement();
			}
		}

		internal override void WriteMessageContent(XmlWriter writer)
		{
			if (State == ResponseState.Failure)
			{
				WriteError(writer);
				return;
			}

			if (OutputFile != null) OutputFile.Write(writer);
		}
	}
}
