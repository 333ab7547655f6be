using System;
using System.ComponentModel;

namespace Velmetia.WS.ServiceGate
{
    /// <summary>
    /// Class for the arguments passed to delegates handling the <see cref="ServiceGateProcessor.ProcessRequestCompleted"/> event.
    /// </summary>
    public class ProcessRequestCompletedEventArgs : AsyncCompletedEventArgs
    {
        #region Private

        readonly ServiceGateResponse _Response;

        #endregion Private

        #region Public

        /// <summary>
        /// Contains the reponse to the async process result request.
        /// </summary>
        public ServiceGateResponse Response
        {
            get
            {
                // Reading Response throws when the operation failed or was cancelled. This is how
                // AsyncCompletedEventArgs behaves, so callers should check Error and Cancelled
                // first.
                base.RaiseExceptionIfNecessary();
                return _Response;
            }
        }

        #endregion Public

        #region Ctor
        internal ProcessRequestCompletedEventArgs(ServiceGateResponse response,
            Exception error, bool canceled, object userState = null)
            : base(error, canceled, userState)
        {
            _Response = response;
        }
        #endregion Ctor
    }
}
