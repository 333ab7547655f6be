namespace Velmetia.WS.ServiceGate
{
	using System.Xml;

	/// <summary>
	/// Request for UserAction service.
	/// </summary>
	public class UserActionRequest : ServiceGateRequest<UserActionResponse>
	{
		/// <summary>
		/// Root element name.
		/// </summary>
		public const string RootElementName = "USERACTION";

		/// <summary>Returns value of RootElementName constant.</summary>	 
		/// <seealso cref="ServiceGateRequest{T}.GetRootElementName"/>
		public override string GetRootElementName()
		{
			return RootElementName;
		}

		#region Internal methods

		#region Root element read suppour methods

		internal override void ReadRootAttributes(XmlReader reader)
		{
			base.ReadRootAttributes(reader);
		}

		#endregion Root element read suppour methods

		#region Root element write suppour methods

		internal override void WriteRootAttributes(XmlWriter writer)
		{
			base.WriteRootAttributes(writer);
		}

		#endregion Root element write suppour methods

		#endregion Internal methods

		#region Content read/write support

		internal override void WriteMessageContent(XmlWriter writer)
		{
			// The message is written before HTTPCONTEXTINFO, and each is left out when it is null.
			if (this.Message != null)
				this.Message.Write(writer);

			if (this.HttpContextInfo != null)
				this.HttpContextInfo.Write(writer);
		}

		internal override void ReadMessageContent(XmlReader reader)
		{
			// Every child is read, so a request carrying both message and HTTPCONTEXTINFO keeps
			// both. An unknown child is skipped without an error, and a request with no child throws.
			if (XmlReadingSupport.MoveToFirstChildElement(reader))
			{
				int parentDepth = reader.Depth;
				while (reader.Depth == parentDepth)
				{
					if (reader.Name == "message")
					{
						this.Message = new UserMessageData(reader);
					}
					else if (reader.Name == "HTTPCONTEXTINFO")
						this.HttpContextInfo = new HttpContextInfo(reader);
					else
					{
						ThrowHelper.UnexpectedElement(reader, "message");
					}
				}
			}
			else
			{
				throw ThrowHelper.NoChildElementFound("message");
			}
		}

		#endregion Content read/write support

		#region Properties

		/// <summary>
		/// Structure for keeping user related data aka user message.
		/// </summary>
		public UserMessageData Message { get { return _Message; } set { _Message = value; } }

		#endregion Properties

		#region Class private fields

		/// <summary>
		/// Message is non-null until it is explicitly set to null.
		/// </summary>
		private UserMessageData _Message = new UserMessageData();

		#endregion Class private fields
	}
}
