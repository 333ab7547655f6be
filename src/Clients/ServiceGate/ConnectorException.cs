using System;

namespace Velmetia.Clients.ServiceGate
{
    /// <summary>
    /// Výjimka konektoru
    /// </summary>
    public sealed class ConnectorException : System.ApplicationException
    {
        /// <summary>
        /// <see cref="ErrorType"/>
        /// </summary>
        private ConnectorErrorType _ErrorType;


        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="errorType"></param>
        /// <param name="message"></param>
        private ConnectorException(ConnectorErrorType errorType, string message) : base(message)
        {
            this._ErrorType = errorType;
        }
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="errorType"></param>
        /// <param name="message"></param>
        /// <param name="innerException"></param>
        private ConnectorException(ConnectorErrorType errorType, string message, System.Exception innerException) : base(message, innerException)
        {
            this._ErrorType = errorType;
        }

        /// <summary>
        /// Typ chyby konektoru
        /// </summary>
        public ConnectorErrorType ErrorType { get => this._ErrorType; }
        /// <summary>
        /// Vrací novou instanci <see cref="ConnectorException"/> s daným typem chyby a zprávou
        /// a zapíše ji do trace
        /// </summary>
        /// <param name="ts"></param>
        /// <param name="connectorErrorType"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        internal static ConnectorException CreateException(TraceScope ts, ConnectorErrorType connectorErrorType, string message)
        {
            // The exception is written to the trace when it is created, before the caller throws
            // it.
            var ex = new ConnectorException(connectorErrorType, message);
            ts.WriteCaughtException(ex);
            return ex;
        }
    }
}
