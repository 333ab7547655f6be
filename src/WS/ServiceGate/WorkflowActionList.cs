using System;
using System.Xml;

namespace Velmetia.WS.ServiceGate
{
	/// <summary>
	///  WorkflowActionList
	/// </summary>
	public sealed class WorkflowActionList : ServiceGateList<WorkflowAction>
	{
        /// <summary>
        /// Gets the index of a workflow action element by its id.
        /// </summary>
        /// <param name="actionId"></param>
        /// <returns></returns>
        public int IndexOf(int actionId)
		{
			foreach(WorkflowAction wf in this)
			{
				// Returns the position of the first action with a matching id; duplicate ids after
				// it are never found.
				if (wf.ActionId == actionId) return base.IndexOf(wf);
			}
			return -1;
		}

        /// <summary>
        /// Allocates empty list.
        /// </summary>
		public WorkflowActionList()
			: base()
		{
		}

        /// <summary>
        /// Internal reader.
        /// </summary>
        /// <param name="reader"></param>
		internal WorkflowActionList(XmlReader reader)
		{
			// No element-name check is made here; the caller has already matched "actions".
			if (XmlReadingSupport.MoveToFirstChildElement(reader))
			{
				int depth = reader.Depth;
				while (reader.Depth == depth)
				{
					switch (reader.Name)
					{
						case "action":
							this.Add(new WorkflowAction(reader));
							break;
						default:
							ThrowHelper.UnexpectedElement(reader, "action");
							break;
					}
				}
				// Runs only when a child existed, so an empty actions element is left for the
				// caller to consume.
				reader.ReadEndElement(); // read current element
			}
		}

        internal void Write(XmlWriter writer)
		{
			writer.WriteStartElement(ClassElementName);
			foreach(WorkflowAction wa in this)
			{
				wa.Write(writer);
			}
			writer.WriteEndElement();
		}
        #region Public members
        internal const String ClassElementName = "actions";
        #endregion
	}
}
