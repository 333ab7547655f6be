namespace Velmetia.WS.ServiceGate
{
	using System;
	using System.Xml;
	using System.Collections.Generic;
	using System.IO;

	/// <summary>
	/// Class for service call «UnitOfWork».
	/// </summary>
	public sealed class UnitOfWorkRequest : ServiceGateRequest<UnitOfWorkResponse>
	{
		/// <summary>
		/// Root element name.
		/// </summary>
		public const string RootElementName = "UNITOFWORK";

		/// <summary>Returns value of RootElementName constant.</summary>	 
		/// <seealso cref="ServiceGateRequest{T}.GetRootElementName"/>
		public override string GetRootElementName()
		{
			return RootElementName;
		}

		#region Properties

		/// <summary>
		/// Starts non-null, so writing works without any setup unless the setter assigns null.
		/// </summary>
		private ServiceGateMessageList _ServiceGateRequestList = new ServiceGateMessageList();

		#endregion Properties

		#region Constructors

		/// <summary>Creates new instance of the class.</summary>
		public UnitOfWorkRequest()
		{

		}

		#endregion Constructors

		#region Internal methods

		#region Messages writing support methods

		internal override void WriteMessageContent(XmlWriter writer)
		{
			// Messages are written in list order, directly under the root element without a
			// wrapper.
			foreach (ServiceGateMessage item in this.ServiceGateRequestList)
			{
				item.Write(writer);
			}
		}

		#endregion Messages writing support methods

		#endregion Internal methods

		#region Public methods

		#region Properties

		/// <summary>
		/// List of requesting ServiceGate messages.
		/// </summary>
		public ServiceGateMessageList ServiceGateRequestList
		{
			get { return _ServiceGateRequestList; }
			set { _ServiceGateRequestList = value; }
		}
		#endregion Properties

		#region Messages reading support methods

		internal override void ReadMessageContent(XmlReader reader)
		{
			// Each direct child is one ServiceGateMessage. ReadOuterXml consumes the whole child
			// and leaves the reader on the next node, and the loop ends once depth drops to the
			// root's closing tag.
			if (XmlReadingSupport.MoveToFirstChildElement(reader))
			{
				int baseDepth = reader.Depth;
				while (reader.Depth == baseDepth)
				{
					// Special reading to new StringReader will fix two problems:
					// 1.) inner XML will be preserved,
					// 1a.) attributes will be remained,
					// 1b.) namespace prefix will be remained,
					// 2.) new XmlReader will be created with his own whitespace handling, without problem with inheriting from parent XmlReader.
					string outerXml = reader.ReadOuterXml();
					// A literal CR would be turned into LF by the inner parser's newline
					// normalization. Written as &#xD; it survives as a CR, so "a\r\nb" re-parses
					// as "a\r\nb" and not "a\nb".
					outerXml = outerXml.Replace("\r", "&#xD;");
					using (StringReader stringReader = new StringReader(outerXml))
					{
						using (XmlReader innerReader = XmlReader.Create(stringReader, ServiceGateMessage.ReaderSettings))
						{
							ServiceGateRequestList.Add(ServiceGateMessage.GetFromXmlReader(innerReader, null));
						}
					}
				}
				// Consumes the root's closing tag. This is reached only when at least one child
				// existed.
				reader.ReadEndElement();
			}
		}

		#endregion Messages reading support methods	

		#endregion Public methods
	}
}
