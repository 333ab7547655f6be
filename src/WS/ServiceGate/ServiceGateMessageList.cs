namespace Velmetia.WS.ServiceGate
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Xml;

	/// <summary>
	/// Collection of ServiceGate messages.
	/// </summary>
	public sealed class ServiceGateMessageList : ServiceGateList<ServiceGateMessage>
	{
		#region Internal fields

		/// <summary>
		/// Wrapper element name used by Write(XmlWriter) and by the reader constructor that takes
		/// no name.
		/// </summary>
		internal const string ClassElementName = "SERVICEGATEMESSAGES";

		#endregion Internal fields

		#region Internal events

		/// <summary>
		/// On unexpected element in services gate message list found.
		/// </summary>
		internal EventHandler<NonRecordElementReadEventArgs> OnNonRecordElementEvent;

		#endregion Internal events

		#region Public methods

		#region Public writing support methods

		/// <summary>
		/// Write list as xml element to given writer.
		/// </summary>
		/// <param name="writer">XmlWriter.</param>
		public void Write(XmlWriter writer)
		{
			Write(writer, ClassElementName);
		}

		/// <summary>
		/// Write list as xml element with given name as element tag.
		/// </summary>
		/// <param name="writer">xml writer.</param>
		/// <param name="classElementName">Name of element whitch will list mark.</param>
		public void Write(XmlWriter writer, string classElementName)
		{
			// A null or empty name writes the messages with no wrapper element.
			if (!string.IsNullOrEmpty(classElementName)) writer.WriteStartElement(classElementName);

			foreach (ServiceGateMessage item in this) item.Write(writer);

			if (!string.IsNullOrEmpty(classElementName)) writer.WriteEndElement();
		}

		#endregion Public writing support methods

		#region Public constructors

		/// <summary>Creates new instance of the class.</summary>
		public ServiceGateMessageList() { }

		/// <summary>Creates new instance of the class.</summary>
		/// <param name="reader">XmlReader with record data.</param>
		/// <param name="classElementName">Name of listo of records element.</param>
		public ServiceGateMessageList(XmlReader reader, string classElementName)
		{
			// Throws unless the reader is on an element with exactly this name.
			XmlReadingSupport.CheckElement(reader, classElementName);

			if (XmlReadingSupport.MoveToFirstChildElement(reader))
			{
				int baseDepth = reader.Depth;
				// Each child is one message, read whole as in UnitOfWorkRequest; ReadOuterXml
				// leaves the reader on the next sibling at this depth or on the parent's closing tag.
				while (reader.Depth == baseDepth)
				{
					using (StringReader stringReader = new StringReader(reader.ReadOuterXml().Replace("\r", "&#xD;")))
					using (XmlReader innerReader = XmlReader.Create(stringReader, ServiceGateMessage.ReaderSettings))
						this.Add(ServiceGateMessage.GetFromXmlReader(innerReader, null));
				}
				// For an empty wrapper, MoveToFirstChildElement already returned false and this is
				// not reached.
				reader.ReadEndElement();
			}
		}

		/// <summary>Creates new instance of the class.</summary>
		/// <param name="reader">XmlReader with record data.</param>
		public ServiceGateMessageList(XmlReader reader)
			: this(reader, ClassElementName)
		{
		}

		#endregion Public constructors

		#region Public methods

		/// <summary>
		/// Adds all messages of the given list to this list.
		/// </summary>
		/// <param name="serviceGateMessages">Messages to be added.</param>
		public void AddRange(ServiceGateMessageList serviceGateMessages)
		{
			base.AddRange(serviceGateMessages);
		}

		#endregion Public methods

		#endregion Public methods
	}
}
