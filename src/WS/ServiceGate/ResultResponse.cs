using System.Xml;

namespace Velmetia.WS.ServiceGate
{
    /// <summary>
    /// This response is sent back to a client when a request processor has encountered errors before 
    /// the evaluating a message of the request itself.
    /// </summary>
    public sealed class ResultResponse : ServiceGateResponse
    {
        /// <summary>
        /// (RESULT)
        /// </summary>
        public const string RootElementName = "RESULT";

        /// <summary>
        /// (RESULT)
        /// </summary>
        public override string GetRootElementName() { return RootElementName; }

        internal override void ReadMessageContent(XmlReader reader)
        {
            // Only a failure carries content: the error detail. Any other state reads and writes
            // nothing.
            if (this.State == ResponseState.Failure)
                ReadFailureMessage(reader);
        }

        internal override void WriteMessageContent(XmlWriter writer)
        {
            if (this.State == ResponseState.Failure)
                base.WriteError(writer);
        }

    }
}
