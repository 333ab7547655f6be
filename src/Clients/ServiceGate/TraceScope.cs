/*
 * Writes a per-thread, nested call trace to a text file when tracing is enabled. ServiceGateTrace
 * keeps the current nesting depth for each managed thread. CreateScope raises that depth and
 * returns a TraceScope, which writes a START row when created and an END row when disposed;
 * disposing also restores the depth. When tracing is off, CreateScope returns TraceScope.Empty,
 * whose methods do nothing. All rows are written under a single lock shared by the trace's
 * threads.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using Velmetia.WS.ServiceGate;
using System.Threading;

namespace Velmetia.Clients.ServiceGate
{
    internal struct TraceScope : IDisposable
    {
        private readonly ServiceGateTrace _Trace;
        internal readonly string MethodName;
        private readonly bool _Enabled;
        internal readonly int ThreadId;
        internal readonly int Depth;
        /// <summary>
        /// This is the disabled scope returned when tracing is off. Its _Enabled flag is false,
        /// like default(TraceScope).
        /// </summary>
        internal readonly static TraceScope Empty = new TraceScope(false);
        /// <summary>
        /// Callers must use CreateScope, which has already recorded the depth in the trace.
        /// WriteStart runs last because it reads MethodName, ThreadId and Depth from this scope.
        /// </summary>
        internal TraceScope(ServiceGateTrace trace, int threadId, int depth, string methodName, string format, params object[] args)
        {
            if ( !trace.Enabled ) throw new InvalidOperationException();

            _Enabled = true;
            Depth = depth;
            _Trace = trace;
            ThreadId = threadId;
            MethodName = methodName;
            _Trace.WriteStart(this, format, args);
        }

        /// <summary>
        /// Only false is accepted, so this constructor can only build an inert scope.
        /// </summary>
        internal TraceScope(bool enabled)
        {
            if ( enabled ) throw new InvalidOperationException();

            #region Init
            _Trace = null;
            MethodName = null;
            _Enabled = enabled;
            ThreadId = 0;
            Depth = 0;
            #endregion Init
        }

        internal void WriteExceptionToBeThrown(Exception e)
        {
            if ( !_Enabled ) return;

            // Passing a null format means the row carries no extra info before the exception type
            // and message.
            this.WriteExceptionToBeThrown(e, null);
        }

        internal void WriteExceptionToBeThrown(Exception e, string format, params object[] args)
        {
            if ( !_Enabled ) return;

            _Trace.WriteExceptionToBeThrown(this, e, format, args);
        }

        internal void WriteCaughtException(Exception e)
        {
            if ( !_Enabled ) return;

            this.WriteCaughtException(e, null);
        }

        internal void WriteCaughtException(Exception e, string format, params object[] args)
        {
            if ( !_Enabled ) return;

            _Trace.WriteCaughtException(this, e, format, args);
        }

        internal void WriteInfo(string format, params object[] args)
        {
            if ( !_Enabled ) return;
            _Trace.WriteInfo(this, format, args);
        }


        #region IDisposable Members

        /// <summary>
        /// An inert or default scope returns here without touching any trace state.
        /// </summary>
        public void Dispose()
        {
            if ( !_Enabled )
            // Disposing of default struct value
            {
                return;
            }
            if ( _Trace == null )
            {
                return;
            }

            // The END row is written before the depth is lowered, and it carries no extra info.
            _Trace.WriteEnd(this, null);
            _Trace.DecreaseDepth(ThreadId, Depth);
        }

        #endregion IDisposable Members
    }

    internal sealed class ServiceGateTrace
    {
        internal readonly bool Enabled;
        internal readonly string File;
        private enum TraceRowKind { Start, End, Info, Caught_Exception, Exception}
        /// <summary>
        /// Maps a managed thread id to the depth of its innermost open scope. The dictionary is
        /// created only when tracing is enabled and also serves as the lock object in _Write.
        /// </summary>
        private ConcurrentDictionary<int, int> CurrentDepth;
        internal ServiceGateTrace(bool enabled)
        {
            this.Enabled = enabled;
            if ( this.Enabled )
            {
                CurrentDepth = new ConcurrentDictionary<int, int>();
                File = "C:\\SGA_TRACE.TXT";
                // The file starts with a STARTED line that holds the local time in a
                // millisecond-precision format.
                FileSupport.WriteAllText(File, string.Format("STARTED: {0}"+Environment.NewLine, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss,fff")), System.Text.Encoding.UTF8);
            }
        }

        internal void WriteCaughtException(TraceScope ts, Exception e, string format, params object[] args)
        {
            if ( !Enabled )
            {
                return;
            }

            _WriteException(ts, TraceRowKind.Caught_Exception, e, format, args);
        }
        internal void WriteExceptionToBeThrown(TraceScope ts, Exception e, string format, params object[] args)
        {
            if ( !Enabled )
            {
                return;
            }

            _WriteException(ts, TraceRowKind.Exception, e, format, args);
        }

        /// <summary>
        /// Builds a row body of the form "info, exception type, message". Without a format the info
        /// part is empty, giving ", System.InvalidOperationException, text".
        /// </summary>
        private void _WriteException(TraceScope ts, TraceRowKind rowKind, Exception e, string format, params object[] args)
        {
            if ( !Enabled )
            {
                return;
            }

            string info = string.Empty;
            if ( !string.IsNullOrEmpty(format) )
            {
                info = string.Format(format, args);
            }
            _Write(ts, rowKind, "{0}, {1}, {2}", info, e.GetType(), e.Message);
        }

        internal void WriteExceptionToBeThrown(TraceScope ts, Exception e)
        {
            if ( !Enabled )
            {
                return;
            }

            this.WriteExceptionToBeThrown(ts, e, null);
        }

        internal void WriteInfo(TraceScope ts, string format, params object[] args)
        {
            if ( !Enabled )
            {
                return;
            }

            _Write(ts, TraceRowKind.Info, format, args);
        }

        /// <summary>
        /// WriteStart and WriteEnd skip the Enabled check because _Write performs it.
        /// </summary>
        internal void WriteStart(TraceScope ts, string format, params object[] args)
        {
            _Write(ts, TraceRowKind.Start, format, args);
        }

        internal void WriteEnd(TraceScope ts, string format, params object[] args)
        {
            _Write(ts, TraceRowKind.End, format, args);
        }

        /// <summary>
        /// For thread 5 at depth 1 in method "Login", a row reads " 5, &lt;time&gt;: [1]++Login
        /// START". Any formatted info is added after a comma.
        /// </summary>
        private void _Write(TraceScope ts, TraceRowKind rowKind, string format, params object[] args)
        {
            if ( !Enabled )
            {
                return;
            }

            StringBuilder sb = new StringBuilder();
            var prefix = ts.MethodName + " " + rowKind.ToString().ToUpper();
            // The plus signs number depth+1, so the outermost scope shows "[0]+".
            var depth = string.Format("[{1}]{0}", new string('+', ts.Depth + 1), ts.Depth);
            sb.AppendFormat("{0}, {1}: {2}{3}", ts.ThreadId.ToString().PadLeft(2), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss,fff"), depth, prefix);
            if ( !string.IsNullOrEmpty(format) )
            {
                string info = string.Format(format, args);
                sb.Append(", " + info);
            }
            sb.Append(Environment.NewLine);

            // Threads sharing this trace append their rows one at a time.
            lock ( this.CurrentDepth )
                FileSupport.AppendAllText(File, sb.ToString());
        }

        internal TraceScope CreateScope(string methodName)
        {
            if ( !Enabled )
            {
                return TraceScope.Empty;
            }
            return CreateScope(methodName, null);
        }

        /// <summary>
        /// The first scope on a thread gets depth 0, and each nested scope on the same thread gets
        /// one more. The depth is recorded before the scope writes its START row.
        /// </summary>
        internal TraceScope CreateScope(string methodName, string format, params object[] args)
        {
            if ( !Enabled )
            {
                return TraceScope.Empty;
            }
            int threadId = Thread.CurrentThread.ManagedThreadId;
            int depth;
            if ( this.CurrentDepth.TryGetValue(threadId, out depth) )
            {
                depth++;
                CurrentDepth[threadId] = depth;
            }
            else
            {
                depth = 0;
                CurrentDepth[threadId] = depth;
            }

            return new TraceScope(this, threadId, depth, methodName, format, args);
        }

        /// <summary>
        /// Closing a scope sets its thread back to the parent's depth. Closing a depth-0 scope
        /// removes the thread's entry, so the next top-level scope starts again at 0. For example,
        /// with scopes at depths 0 and 1 open, disposing the inner one stores 0 and disposing the
        /// outer one removes the entry.
        /// </summary>
        internal void DecreaseDepth(int threadId, int scopeDepth)
        {
            int depth;
            if ( this.CurrentDepth.TryGetValue(threadId, out depth) )
            {
                if ( scopeDepth == 0 )
                {
                    CurrentDepth.TryRemove(threadId, out depth);
                }
                else
                {
                    CurrentDepth[threadId] = scopeDepth - 1;
                }
            }
            else
            {
                // This is reached when no entry exists for the thread, for example when a depth-0
                // scope is disposed a second time after its entry was removed.
                throw new InvalidOperationException("Trace: Thread not found!");
            }
        }
    }
}
