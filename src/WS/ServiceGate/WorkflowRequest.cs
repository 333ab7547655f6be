using System;
using System.Collections.Generic;
using System.Xml;

namespace Velmetia.WS.ServiceGate
{
    /// <summary>
    /// Base workflow request
    /// </summary>
    /// <typeparam name="TResponse"></typeparam>
    public abstract class WorkflowBaseRequest<TResponse> : ServiceGateRequest<TResponse>
        where TResponse : ServiceGateResponse, new()
    {
        private DataRecordList _Records;
        /// <summary>
        /// List of input Records to process
        /// </summary>
        public DataRecordList Records
        {
            get { return _Records; }
            set { _Records = value; }
        }

        public WorkflowBaseRequest()
            : base()
        {
            // Every request starts with an empty list, so the constructors of derived types can
            // add records without a null check.
            this.Records = new DataRecordList();
        }

        internal override void ReadRootAttributes(XmlReader reader)
        {
            base.ReadRootAttributes(reader);
        }
    }

    /// <summary>
    /// Workflowovy pozadavek na menu
    /// </summary>
    public sealed class WorkflowMenuRequest : WorkflowBaseRequest<WorkflowMenuResponse>
    {
        /// <summary>
        /// The root element name.
        /// </summary>
        public const string RootElementName = "WORKFLOWMENU";

        /// <summary>
        /// Name of the root element
        /// </summary>
        /// <returns></returns>
        public override string GetRootElementName()
        {
            return RootElementName;
        }

        /// <summary>
        /// Alokace
        /// </summary>
        public WorkflowMenuRequest(DataRecord sourceRecord)
        {
            // The record is added as given, so a null record becomes a null entry in the list.
            this.Records.Add(sourceRecord);
        }

        /// <summary>
        /// Alokace
        /// </summary>
        public WorkflowMenuRequest()
        {
        }

        /// <summary>
        /// Je pozadovana I masova akce
        /// </summary>
        public bool ReturnMassMenu
        {
            get { return _ReturnMassMenu; }
            set { _ReturnMassMenu = value; }
        }
        private bool _ReturnMassMenu;


        internal override void WriteMessageContent(XmlWriter writer)
        {
            // The attribute must come before any child element is written, so it is written first.
            writer.WriteAttributeString("returnMassMenu", XmlGateConvert.ToString(ReturnMassMenu));
            if (this.Records != null) this.Records.Write(writer, "RECORDS");
            if (HttpContextInfo != null) HttpContextInfo.Write(writer);
        }

        internal override void ReadMessageContent(XmlReader reader)
        {
            // A missing attribute defaults to false.
            ReturnMassMenu = XmlGateConvert.ToBoolean(reader.GetAttribute("returnMassMenu"), false);
            if (XmlReadingSupport.MoveToFirstChildElement(reader))
            {
                int depth = reader.Depth;
                while (reader.Depth == depth)
                {
                    switch (reader.Name)
                    {
                        case "RECORDS": this.Records = new DataRecordList(reader); break;
                        case "HTTPCONTEXTINFO": HttpContextInfo = new HttpContextInfo(reader); break;
                        // HTTPCONTEXTINFO is also accepted, although it is not among the names
                        // passed to the error.
                        default: ThrowHelper.UnexpectedElement(reader, "RECORDS"); break;
                    }
                }
                reader.ReadEndElement(); // read current element
            }
        }
    }

    /// <summary>
    /// Vystup ze zavolani workflow menu akce
    /// </summary>
    public sealed class WorkflowMenuResponse : WorkflowBaseResponse
    {
        /// <summary>
        /// The root element name.
        /// </summary>
        public const string RootElementName = "WORKFLOWMENURESULT";

        /// <summary>
        /// The root element name.
        /// </summary>
        /// <returns></returns>
        public override string GetRootElementName()
        {
            return RootElementName;
        }
    }

    /// <summary>
    /// A workflow request object that is passed to the RunWorkflowAction method in order to run a workflow action.
    /// </summary>
	public sealed class RunWorkflowActionRequest : WorkflowBaseRequest<RunWorkflowActionResponse>
    {
        /// <summary>
        /// The root element name.
        /// </summary>
        public const string RootElementName = "WORKFLOW";

        /// <summary>
        /// Name of the root element
        /// </summary>
        /// <returns></returns>
        public override string GetRootElementName()
        {
            return RootElementName;
        }

        /// <summary>
        /// Gets and Sets the workflow action that should be run.
        /// </summary>
        public WorkflowAction Action { get { return _Action; } set { _Action = value; } }
        private bool _ReturnNewActionMenu = false;
        /// <summary>
        /// A default action exists from construction, so WriteMessageContent can read ActionId
        /// without a null check.
        /// </summary>
        private WorkflowAction _Action = new WorkflowAction();

        /// <summary>
        /// Gets and Sets whether the new action menu should be returned.
        /// </summary>
        public bool ReturnNewActionMenu { get { return _ReturnNewActionMenu; } set { _ReturnNewActionMenu = value; } }

        /// <summary>
        /// Gets and Sets String identification of ClientFunction to be run during redirect (also definition with workflow id_attribute) 
        /// when not generally allowed for all workflows
        /// </summary>
        public WorkflowFunctionDefinitionList Functions { get { return _Functions; } set { _Functions = value; } }
        WorkflowFunctionDefinitionList _Functions = new WorkflowFunctionDefinitionList();

        /// <summary>
        /// Initialition constructor
        /// </summary>
        public RunWorkflowActionRequest()
            : base()
        { }

        /// <summary>
        /// Allocates the request with action id and Record instance.
        /// </summary>
        /// <param name="actionId"></param>
        /// <param name="sourceRecord"></param>
        /// <param name="returnNewActionMenu"></param>
        public RunWorkflowActionRequest(Int32 actionId, DataRecord sourceRecord, bool returnNewActionMenu)
        {
            Action = new WorkflowAction(actionId);
            this.Records.Add(sourceRecord);
            this.ReturnNewActionMenu = returnNewActionMenu;
        }

        /// <summary>
        /// Allocates the request with action id, input comment and Record instance.
        /// </summary>
        /// <param name="actionId"></param>
        /// <param name="inputComment"></param>
        /// <param name="sourceRecord"></param>
        /// <param name="returnNewActionMenu"></param>
        public RunWorkflowActionRequest(Int32 actionId, String inputComment, DataRecord sourceRecord, bool returnNewActionMenu)
        {
            Action = new WorkflowAction(actionId);
            Action.InputComment = inputComment;
            this.Records.Add(sourceRecord);
            this.ReturnNewActionMenu = returnNewActionMenu;
        }

        internal override void WriteMessageContent(XmlWriter writer)
        {
            // Attributes must be written before the first child element, so the flag comes first.
            writer.WriteAttributeString("returnNewActionMenu", XmlGateConvert.ToString(this._ReturnNewActionMenu));

            writer.WriteStartElement("action");
            writer.WriteAttributeString("id", Action.ActionId.ToString());
            // The inputcomment attribute is left out when the comment is empty, so null and empty
            // read back the same.
            if (!String.IsNullOrEmpty(Action.InputComment)) writer.WriteAttributeString("inputcomment", Action.InputComment);
            writer.WriteEndElement();
            // Records is written without a null check, so setting it to null makes this method
            // throw.
            this.Records.Write(writer, "RECORDS");
            // An empty function list is left out entirely and not written as an empty element.
            if (Functions != null && Functions.Count > 0) Functions.Write(writer);
            if (HttpContextInfo != null) HttpContextInfo.Write(writer);
        }

        internal override void ReadMessageContent(XmlReader reader)
        {
            ReturnNewActionMenu = XmlGateConvert.ToBoolean(reader.GetAttribute("returnNewActionMenu"), false);
            if (XmlReadingSupport.MoveToFirstChildElement(reader))
            {
                int depth = reader.Depth;
                while (reader.Depth == depth)
                {
                    switch (reader.Name)
                    {
                        case "action":
                            Action = new WorkflowAction(reader);
                            break;
                        case "RECORDS":
                            this.Records = new DataRecordList(reader);
                            break;
                        case "functions":
                            // A fresh list is made before reading, so the default list is replaced
                            // and not merged.
                            Functions = new WorkflowFunctionDefinitionList();
                            Functions.Read(reader);
                            break;
                        case "HTTPCONTEXTINFO": HttpContextInfo = new HttpContextInfo(reader); break;
                        default:
                            ThrowHelper.UnexpectedElement(reader,
                                "action", "RECORDS", "functions");
                            break;
                    }
                }
                reader.ReadEndElement(); // read current element
            }
        }
    }

    /// <summary>
    /// A response object that is returned by the RunWorkflowActionResponse method after a specific workflow action
    /// was run.
    /// </summary>
    public sealed class RunWorkflowActionResponse : WorkflowBaseResponse
    {
        /// <summary>
        /// The root element name.
        /// </summary>
        public const string RootElementName = "WORKFLOWRESULT";

        public override string GetRootElementName()
        {
            return RootElementName;
        }

        /// <summary>
        /// Only forwards to the base writer; the override adds nothing.
        /// </summary>
        internal override void WriteMessageContent(XmlWriter writer)
        {
            base.WriteMessageContent(writer);
        }
    }

    public abstract class WorkflowBaseResponse : ServiceGateResponse
    {
        private WorkflowActionMenuList _ActionMenus;
        /// <summary>
        /// List af available actionMenus
        /// </summary>
        /// <remarks>
        /// Instance of the WorkflowActionMenuList class that represents a list of valid workflow action for the passed in data record(s). 
        /// If no workflows found null when ServiceGateSettings.RaiseException is false (default), else and exception is thrown.
        /// </remarks>
        public WorkflowActionMenuList ActionMenus
        {
            get { return _ActionMenus; }
            set { _ActionMenus = value; }
        }

        public WorkflowBaseResponse()
        {
        }

        internal override void ReadMessageContent(XmlReader reader)
        {
            if (this.State == ResponseState.Failure)
            {
                this.ReadFailureMessage(reader);
                return;
            }
            if (XmlReadingSupport.MoveToFirstChildElement(reader))
            {
                // Only the first child is looked at; it must be actionMenus, and any later
                // siblings are not read here.
                if (reader.Name == "actionMenus")
                {
                    this.ActionMenus = new WorkflowActionMenuList(reader);
                }
                else
                {
                    ThrowHelper.UnexpectedElement(reader, "actionMenus");
                }
                // Consumes the end of the response root after the menus have been read.
                reader.ReadEndElement(); // read current element
            }
            else
            {
                throw ThrowHelper.NoChildElementFound("actionMenus");
            }
        }
        internal override void WriteMessageContent(XmlWriter writer)
        {
            if (this.State == ResponseState.Failure)
            {
                this.WriteError(writer);
                return;
            }
            // A null ActionMenus writes no child, and the reader then throws because it expects
            // one.
            if (this.ActionMenus != null) this.ActionMenus.Write(writer);
        }
    }
}
