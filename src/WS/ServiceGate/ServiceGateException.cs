using System;

namespace Velmetia.WS.ServiceGate
{
    /// <summary>
    /// Class that allows to add a error detail to a serivce gate response
    /// </summary>
    public class ServiceGateException : Exception
    {
        /// <summary>
        /// The constructors are internal, so only this assembly can create the exception.
        /// </summary>
        internal ServiceGateException() { }
        internal ServiceGateException(string message) : base(message) { }
        internal ServiceGateException(string message, Exception innerException) : base(message, innerException) { }
    }
}
