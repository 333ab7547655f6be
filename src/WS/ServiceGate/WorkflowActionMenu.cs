using System;
using System.Xml;

namespace Velmetia.WS.ServiceGate
{
    /// <summary>
    /// Objekt popisuje workflow menu pro danou skupinu DataRecordu a daneho uzivatele
    /// </summary>
    public sealed class WorkflowActionMenu
	{
		#region Instance data members
		/// <summary>
		/// Write uses Actions without a null check, so a menu read without an actions element
		/// cannot be written back.
		/// </summary>
		private WorkflowActionList _Actions;
		private DataRecord _Record;
		private DataRecordList _Records;
		#endregion

		#region Instance properties
        /// <summary> Gets the object that represents list of workflow actions. </summary>
		public WorkflowActionList Actions { get { return _Actions; } set { _Actions = value; } }

        /// <summary> Gets the DataRecord instance that has a one-record mass action workflow. </summary>
        /// <remarks> Its null if the Records property contains more than one record. </remarks>
        public DataRecord Record { get { return _Record; } set { _Record = value; } }

        /// <summary> Gets the object that represents a list of DataRecords that has a mass action workflow. </summary>
        /// <remarks> All record has whithin their blob element a "availableActions" element.  </remarks>
        public DataRecordList Records { get { return _Records; } set { _Records = value; } }

		#endregion

		#region Constructors

        /// <summary> Initializes a new instance of the WorkflowActionMenu class. </summary>
        public WorkflowActionMenu()
		{
		}

        internal WorkflowActionMenu(XmlReader reader)
        {
            XmlReadingSupport.CheckElement(reader, ClassElementName);
            if (XmlReadingSupport.MoveToFirstChildElement(reader))
            {
                int depth = reader.Depth;
                while (reader.Depth == depth)
                {
                    switch (reader.Name)
                    {
                        case "RECORD":
                            this.Record = new DataRecord(reader); break;
                        case "actions":
                            this.Actions = new WorkflowActionList(reader); break;
                        case "RECORDS":
                            // RECORDS is accepted although it is not among the names reported for
                            // an unexpected element.
                            this.Records = new DataRecordList(reader); break;
                        default:
                            ThrowHelper.UnexpectedElement(reader,
                                "RECORD", "actions");
                            break;
                    }
                }
                reader.ReadEndElement(); // read current element
            }
        }

        /// <summary>
        /// write
        /// </summary>
        /// <param name="writer"></param>
        public void Write(XmlWriter writer)
        {
            writer.WriteStartElement(ClassElementName);
            // Record and Records are optional and are written only when set, in the same RECORD,
            // actions, RECORDS order.
            if (this.Record != null) Record.Write(writer);
            Actions.Write(writer);
            if (Records != null) this.Records.Write(writer, "RECORDS");
            writer.WriteEndElement();
        }

        #endregion
        #region Public members
        internal const String ClassElementName = "actionMenu";
        #endregion
    }

    /// <summary>
    /// list of WorkflowActionMenus
    /// </summary>
	public sealed class WorkflowActionMenuList : ServiceGateList<WorkflowActionMenu>
	{
		public WorkflowActionMenuList()
		{
		}

		internal WorkflowActionMenuList(XmlReader reader)
		{
			// Checked here and not by the caller, so this constructor can be used on its own once
			// the reader is on actionMenus.
			XmlReadingSupport.CheckElement(reader, ClassElementName);
			if (XmlReadingSupport.MoveToFirstChildElement(reader))
			{
				int depth = reader.Depth;
				while (reader.Depth == depth)
				{
					switch (reader.Name)
					{
						case "actionMenu":
							this.Add(new WorkflowActionMenu(reader));
							break;
						default:
							ThrowHelper.UnexpectedElement(reader, "actionMenu");
							break;
					}
				}
				// Runs only when the list had children, so for an empty actionMenus element the
				// caller is left on that element.
				reader.ReadEndElement(); // read current element
			}
		}
        internal void Write(XmlWriter writer)
		{
			writer.WriteStartElement(WorkflowActionMenuList.ClassElementName);
            foreach (WorkflowActionMenu am in this)
			{
				am.Write(writer);
			}
			writer.WriteEndElement();
		}
        #region Public members
        internal const String ClassElementName = "actionMenus";
        #endregion
    }
}
