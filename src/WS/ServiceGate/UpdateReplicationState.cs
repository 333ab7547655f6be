#region Using directives
using System;
using System.Xml;
#endregion

namespace Velmetia.WS.ServiceGate
{
	/// <summary>
    /// Updates the replication state of a database instance entry, either via
    /// insert update or delete operation.
	/// </summary>
	public sealed class UpdateReplicationStateRequest : ServiceGateRequest<UpdateReplicationStateResponse>
	{
		/// <summary>
        /// The name of the root element as it occures in the message.
		/// </summary>
        public const string RootElementName = "UPDATERPLSTATE";

        /// <summary>
        /// Gets the name of the root element
        /// </summary>
        /// <returns></returns>
        public override string GetRootElementName()
        {
            return RootElementName;
        }

		/// <summary>
		/// Starts non-null because WriteMessageContent writes Records without a null check. Setting
		/// the property to null makes writing throw a NullReferenceException.
		/// </summary>
		private DataRecordList _Records = new DataRecordList();
        /// <summary>
        /// Zero is the default. It is written like any other value, so the attribute is always
        /// present in the output.
        /// </summary>
        private int _DestinationDatabaseId = 0;
        private ReplicationAction _Action = ReplicationAction.InsertUpdate;

        /// <summary>
		/// Initializes the new instance.
		/// </summary>
		public UpdateReplicationStateRequest()
		{
		}

        /// <summary>
        /// Creates an <see cref="UpdateReplicationStateRequest"/> from a typed response.
        /// </summary>
        public static UpdateReplicationStateRequest CreateFromResponse(ServiceGateResponse sourceResponse)
        {
            // Any other response type gives null. So does a null argument, because every is check
            // fails for null.
            if (sourceResponse is InsertUpdateResponse) return ((InsertUpdateResponse)sourceResponse).ToUpdateReplicationStateRequest();
            else if (sourceResponse is DeleteResponse) return ((DeleteResponse)sourceResponse).ToUpdateReplicationStateRequest();
            else if (sourceResponse is MergeResponse) return ((MergeResponse)sourceResponse).ToUpdateReplicationStateRequest();
            else return null;
        }

		internal override void ReadRootAttributes(XmlReader reader)
		{
			// Base attributes are read first, then the two of this request.
			base.ReadRootAttributes(reader);
			this.Action = XmlGateConvert.ToReplicationAction(reader.GetAttribute("action"));
			this.DestinationDatabaseId = XmlGateConvert.ToInt32(reader.GetAttribute("destinationDatabaseId"));
		}

		internal override void WriteRootAttributes(XmlWriter writer)
		{
			base.WriteRootAttributes(writer);
			writer.WriteAttributeString("action", XmlGateConvert.FromReplicationAction(this.Action));
			writer.WriteAttributeString("destinationDatabaseId", this.DestinationDatabaseId.ToString());
		}

		internal override void ReadMessageContent(XmlReader reader)
		{
			if (XmlReadingSupport.MoveToFirstChildElement(reader))
			{
				int level = reader.Depth;
				while (reader.Depth == level)
				{
					switch (reader.Name)
					{
						case "RECORDS":
							this.Records = new DataRecordList(reader);
							break;

						// Optional next to RECORDS. WriteMessageContent writes it only when it is
						// set.
						case "HTTPCONTEXTINFO":
							this.HttpContextInfo = new HttpContextInfo(reader);
							break;

						default:
                            ThrowHelper.UnexpectedElement(reader, new string[] { "RECORDS" });
							break;
					}
				}

				reader.ReadEndElement();
			}
		}

		internal override void WriteMessageContent(XmlWriter writer)
		{
			this.Records.Write(writer, "RECORDS");

			if (this.HttpContextInfo != null) this.HttpContextInfo.Write(writer);
		}

		#region public Properties
		/// <summary>
		/// gets/sets the request records.
		/// </summary>
		public DataRecordList Records
		{
			get {return this._Records ;}
			set {this._Records = value;}
		}

		/// <summary>
		/// gets/sets the enum to choose the action for the
		/// replication state.
		/// </summary>
		public ReplicationAction Action
		{
			get {return this._Action ;}
			set {this._Action = value;}
		}

		/// <summary>
		/// gets/sets the optional destination databaseId of the
		/// replication state.
		/// </summary>
		public int DestinationDatabaseId
		{
			get {return this._DestinationDatabaseId ;}
			set {this._DestinationDatabaseId = value;}
		}

		#endregion
	}

	/// <summary>
	/// Contains the answer of the service provider for the <see cref="UpdateReplicationStateRequest"/>.
    /// Properties explicitly requested in the <see cref="UpdateReplicationStateRequest"/> are not answered in the response.
	/// </summary>
	public sealed class UpdateReplicationStateResponse : ServiceGateResponse
	{
		/// <summary>
		/// Identifies the root (or top-level) element of message object.
		/// </summary>
        public const string RootElementName = "UPDATERPLSTATERESULT";

        /// <summary>
        /// Gets the name of the root element
        /// </summary>
        /// <returns></returns>
		public override string GetRootElementName()
		{
			return RootElementName;
		}

		/// <summary>
		/// Initializes the new instance.
		/// </summary>
		public UpdateReplicationStateResponse()
		{
		}

		internal override void ReadMessageContent(XmlReader reader)
		{
			// Only a failed response carries content. A successful one has an empty body in both
			// directions.
			if (this.State == ResponseState.Failure) this.ReadFailureMessage(reader);
		}

		internal override void WriteMessageContent(XmlWriter writer)
		{
			if (this.State == ResponseState.Failure) this.WriteError(writer);
		}
	}

}
