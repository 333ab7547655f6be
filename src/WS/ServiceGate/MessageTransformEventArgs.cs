using System;
using System.IO;
using System.Xml;

namespace Velmetia.WS.ServiceGate
{
    /// <summary>
    /// Event arguments passed to the delegates of the transform event 
    /// <see cref="ServiceGateProcessor.InputTransformEvent"/>.
    /// </summary>    
    public sealed class MessageTransformEventArgs : EventArgs
    {
        /// <summary>
        /// The XML reader for the message.
        /// </summary>
        public readonly XmlReader InputReader;

        /// <summary>
        /// OutputWriter can only be set inside the assembly. Handlers read it, and they set
        /// WrittenToOutput when they have already written the result themselves.
        /// </summary>
        private XmlWriter _OutputWriter;
        private ServiceGateMessage _Message;

        /// <summary>
        /// Flags that the message has already been written to the output writter and 
        /// the transform does not need to proceed.
        /// </summary>
        public bool WrittenToOutput = false;

        /// <summary>
        /// The XmlWriter of the transform output.
        /// </summary>
        public XmlWriter OutputWriter
        {
            get { return _OutputWriter; }
            internal set { _OutputWriter = value; }
        }

        /// <summary>
        /// The reason that has caused the transform event.
        /// </summary>
        public readonly InputTransformEventReason Reason;

        /// <summary>
        /// Stream of the file on disk which is the source of the XML message or null.
        /// </summary>
        public readonly FileStream InputFileStream;

        /// <summary>
        /// String which is the source of the XML message or null;
        /// </summary>
        public readonly string InputString;

        /// <summary>
        /// At most one of sourceFileStream and sourceString is expected to carry the source. The
        /// other is null.
        /// </summary>
        internal MessageTransformEventArgs(InputTransformEventReason reason, 
            XmlReader inputReader, FileStream sourceFileStream, string sourceString)
        {
            InputReader = inputReader;
            Reason = reason;
            InputFileStream = sourceFileStream;
            InputString = sourceString;
        }

        /// <summary>
        /// Gets or sets the ServiceGateMessage. 
        /// This property can be null. If not, the transformation will not be needed because
        /// the ServiceGateMessage has been directly processed by the event handler.
        /// </summary>
        public ServiceGateMessage Message
        {
            get { return _Message; }
            set { _Message = value; }
        }
    }
}
