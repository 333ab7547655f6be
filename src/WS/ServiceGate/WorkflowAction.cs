using System;
using System.Xml;

namespace Velmetia.WS.ServiceGate
{
	/// <summary>
	/// One workflow action: the action to run (RunWorkflowActionRequest) or an action offered in a
	/// workflow menu (WorkflowActionList).
	/// </summary>
	public sealed class WorkflowAction
	{
		#region Instance properties

		/// <summary> Gets or sets the id of the workflow action. </summary>
		public int ActionId { get { return _ActionId; } set { _ActionId = value; } }
		private int _ActionId;

		/// <summary> Gets or sets the comment entered for the action (optional). </summary>
		public string InputComment { get { return _InputComment; } set { _InputComment = value; } }
		private string _InputComment;

		#endregion

		#region Constructors

		/// <summary> Initializes a new instance of the WorkflowAction class. </summary>
		public WorkflowAction()
		{
		}

		/// <summary> Initializes a new instance of the WorkflowAction class with the given action id. </summary>
		/// <param name="actionId">Id of the workflow action.</param>
		public WorkflowAction(int actionId)
		{
			this.ActionId = actionId;
		}

		/// <summary>
		/// Internal reader. The reader is on an "action" element and is left on the next sibling
		/// or on the parent's end tag.
		/// </summary>
		/// <param name="reader"></param>
		internal WorkflowAction(XmlReader reader)
		{
			XmlReadingSupport.CheckElement(reader, ClassElementName);
			this.ActionId = XmlGateConvert.ToInt32(reader.GetAttribute("id"), 0);
			this.InputComment = reader.GetAttribute("inputcomment");
			XmlReadingSupport.SkipCurrentElement(reader);
		}

		#endregion

		/// <summary>
		/// Writes the "action" element; inputcomment is left out when it is empty.
		/// </summary>
		/// <param name="writer"></param>
		internal void Write(XmlWriter writer)
		{
			writer.WriteStartElement(ClassElementName);
			writer.WriteAttributeString("id", XmlGateConvert.ToString(this.ActionId));
			if (!String.IsNullOrEmpty(this.InputComment)) writer.WriteAttributeString("inputcomment", this.InputComment);
			writer.WriteEndElement();
		}

		#region Public members
		internal const String ClassElementName = "action";
		#endregion
	}
}
