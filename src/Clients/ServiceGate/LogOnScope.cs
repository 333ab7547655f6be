/*
 * Wraps a logged-on connector in a using block, so that logoff runs when the block ends. The
 * constructor logs on at once; if LogOn throws, no instance exists and Dispose never runs. Dispose
 * logs off only while the connector reports LoggedOn, and a failing logoff is written to the trace
 * rather than thrown.
 */
using System;

namespace Velmetia.Clients.ServiceGate
{
    /// <summary>
    /// Přihlášení (Logon do konektoru) s using scope s automatickým Logoff.
    /// </summary>
    public class LogOnScope : IDisposable
    {
        private readonly ICommunicationConnector _Connector;
        /// <summary>
        /// Connector instance.
        /// </summary>
        public ICommunicationConnector Connector { get => this._Connector; }

        /// <summary>
        /// Konstruktor. Provede Logon pro daný connector.
        /// </summary>
        /// <param name="connector"></param>
        /// <param name="logOnInfo"></param>
        public LogOnScope(ICommunicationConnector connector, ILogOnInfo logOnInfo)
        {
            this._Connector = connector;
            // The trace is only reachable on ServiceGateConnector, so other connectors log on
            // without a trace scope.
            if (this._Connector is ServiceGateConnector serviceGateConnector)
            {
                using (serviceGateConnector.Trace.CreateScope("LogOnScope.Constructor"))
                {
                    this._Connector.LogOn(logOnInfo);
                }
            }
            else
            {
                this._Connector.LogOn(logOnInfo);
            }
        }

        public void Dispose()
        {
            if (this._Connector is ServiceGateConnector serviceGateConnector)
            {
                using (var ts = serviceGateConnector.Trace.CreateScope("LogOnScope.Dispose"))
                {
                    this._Dispose(ts);
                }
            }
            else
            {
                // Other connectors have no trace, so caught logoff errors go to the empty scope.
                this._Dispose(TraceScope.Empty);
            }
        }

        private void _Dispose(TraceScope ts)
        {
            // The check skips LogOff when the session has already ended, for example after an
            // explicit logoff inside the block.
            if (this._Connector.LoggedOn)
            {
                try
                {
                    this._Connector.LogOff();
                }
                catch (Exception exc)
                {
                    // The exception is swallowed so that an error during cleanup does not hide the
                    // exception that ended the using block.
                    ts.WriteCaughtException(exc);
                }
            }
        }
    }
}
