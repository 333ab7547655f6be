namespace Velmetia.WS.ServiceGate
{
	using System;
	using System.Xml;
	using System.Collections.Generic;
	using System.IO;

	/// <summary>
	/// Class for service call «UnitOfWork» response.
	/// </summary>
	public sealed class UnitOfWorkResponse : RecordResposeBase
	{
		/// <summary>
		/// Root element name.
		/// </summary>
		public const string RootElementName = "UNITOFWORKRESULT";

		/// <summary>Returns value of RootElementName constant.</summary>	 
		/// <seealso cref="ServiceGateRequest{T}.GetRootElementName"/>
		public override string GetRootElementName()
		{
			return RootElementName;
		}

		#region Properties

		private ServiceGateMessageList _ServiceGateResponseList = new ServiceGateMessageList();

		#endregion Properties

		#region Constructors

		/// <summary>Creates new instance of the class.</summary>
		public UnitOfWorkResponse()
		{

		}

		#endregion Constructors

		#region Internal methods

		#region Reading data support methods

		internal override void OnNonRecordElement(object sender, NonRecordElementReadEventArgs e)
		{
			// A DETAIL element is read as error detail. Every other element is skipped so that
			// unknown content does not stop reading.
			if (e.Reader.Name == "DETAIL")
			{
				ReadDetailElementWithError(e.Reader);
			}

			else
			{
				XmlReadingSupport.SkipCurrentElement(e.Reader);
			}
		}

		internal override void ReadMessageContent(XmlReader reader)
		{
			// DETAIL is handled in place. Every other direct child is re-parsed as a
			// ServiceGateMessage and added to ServiceGateResponseList in document order.
			if (XmlReadingSupport.MoveToFirstChildElement(reader))
			{
				int baseDepth = reader.Depth;
				while (reader.Depth == baseDepth)
				{
					switch (reader.Name)
					{
						case "DETAIL":
							ReadDetailElement(reader, _IgnoreNonTextElement);
							break;
						default:
							{
								// Special reading to new StringReader will fix two problems:
								// 1.) inner XML will be preserved,
								// 1a.) attributes will be remained,
								// 1b.) namespace prefix will be remained,
								// 2.) new XmlReader will be created with his own whitespace handling, without problem with inheriting from parent XmlReader.
								string outerXml = reader.ReadOuterXml();
								// Keeps literal CR characters through the re-parse, as in
								// UnitOfWorkRequest.ReadMessageContent.
								outerXml = outerXml.Replace("\r", "&#xD;");
								using (StringReader stringReader = new StringReader(outerXml))
								{
									using (XmlReader innerReader = XmlReader.Create(stringReader, ServiceGateMessage.ReaderSettings))
									{
										ServiceGateResponseList.Add(ServiceGateMessage.GetFromXmlReader(innerReader, null));
									}
								}
								break;
							}
					}
				}
				// Consumes the root's closing tag once the loop has dropped back to it.
				reader.ReadEndElement();
			}
		}

		private void _IgnoreNonTextElement(object sender, NonTextElementReadEventArgs e)
		{ }

		#endregion Reading data support methods

		#region Writing data support methods

		internal override void WriteMessageContent(XmlWriter writer)
		{
			// Output order is the base content, then each response message in list order, then the
			// error part.
			base.WriteMessageContent(writer);

			foreach (ServiceGateMessage item in this.ServiceGateResponseList)
			{
				item.Write(writer);
			}

			WriteError(writer);
		}

		#endregion Writing data support methods

		#endregion Internal methods

		#region Public methods

		#region Properties

		/// <summary>
		/// Retrieved records.
		/// </summary>
		public DataRecordList Records
		{
			get { throw new NotImplementedException("Not implemented yet.");	}
			set { throw new NotImplementedException("Not implemented yet."); }
		}

		/// <summary>
		/// List of requested ServiceGate messages.
		/// </summary>
		public ServiceGateMessageList ServiceGateResponseList
		{
			get { return _ServiceGateResponseList; }
			set { _ServiceGateResponseList = value; }
		}

		#endregion Properties

		#endregion Public methods
	}
}
