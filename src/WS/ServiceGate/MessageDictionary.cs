/*
 * Maps each known message's root element name to its Type, built once when the class is first
 * used. Building creates an instance of every listed type and asks it for GetRootElementName, so
 * the names come from the messages themselves; for example "PERIODINFO" maps to PeriodInfoRequest.
 */
using System;
using System.Collections.Generic;

namespace Velmetia.WS.ServiceGate
{
    internal static class MessageDictionary
    {
        static Dictionary<string, Type> _CreateDictionary()
        {
            Type[] knownTypes = {
                typeof(InsertUpdateRequest), typeof(InsertUpdateResponse),
                typeof(DeleteRequest), typeof(DeleteResponse),
                typeof(MergeRequest), typeof(MergeResponse),
                typeof(UpdateReplicationStateRequest), typeof(UpdateReplicationStateResponse),
                typeof(RetrieveRequest), typeof(RetrieveResponse),
                typeof(ResetRequest), typeof(ResetResponse),
                typeof(RunFunctionRequest),typeof(RunFunctionResponse),
                typeof(RunWorkflowActionRequest), typeof(RunWorkflowActionResponse),
                typeof(WorkflowMenuRequest), typeof(WorkflowMenuResponse),
                typeof(QuerySelectRequest), typeof(QuerySelectResponse),
                typeof(BrowseRequest), typeof(BrowseResponse),
                typeof(PrintRequest), typeof(PrintResponse),
                typeof(UserActionRequest), typeof(UserActionResponse),
                typeof(ResultResponse), typeof(UnitOfWorkRequest), typeof(UnitOfWorkResponse),
                typeof(RepoClassInfoRequest), typeof(RepoClassInfoResponse),
                typeof(UserInfoRequest), typeof(UserInfoResponse),
                typeof(PeriodInfoRequest), typeof(PeriodInfoResponse)
            };

            var dict = new Dictionary<string, Type>();
            foreach (var type in knownTypes)
            {
                // Each listed type needs a public parameterless constructor and must derive from
                // ServiceGateMessage; otherwise message is null and the next line cannot use it.
                ServiceGateMessage message = Activator.CreateInstance(type) as ServiceGateMessage;
                // Add throws on a duplicate key, so two listed types sharing a root element name
                // make building the map fail.
                dict.Add(message.GetRootElementName(), type);
            }
            return dict;
        }

        internal static Dictionary<string, Type> Current { get { return _Dictionary; } }
        /// <summary>
        /// This static initializer runs once, and Current always returns this same dictionary
        /// instance.
        /// </summary>
        private static Dictionary<string, Type> _Dictionary = _CreateDictionary();
    }
}
