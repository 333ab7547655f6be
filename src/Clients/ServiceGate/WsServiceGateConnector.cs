using System;
using System.Collections.Generic;
using System.Xml;
using System.Net;

using Velmetia.WS.ServiceGate;

using System.Threading.Tasks;
using System.Threading;
using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;

#pragma warning disable CS0612

namespace Velmetia.Clients.ServiceGate
{
	/// <summary>
	/// An implementation of <see cref="IServiceGateConnector"/> based on web services.
	/// </summary>
	internal sealed class WsServiceGateConnector : ServiceGateConnector
	{
		#region Fields

		LanguageInfoList _Languages = null;
		/// <summary>
		/// The server the connector is redirected to.<br/>
		/// If null, the setting value of <see cref="ServiceGateConnector.ServerUrl"/> must be used.
		/// </summary>
		private Uri _RedirectionServer;

		/// <summary>
		/// The url of application server wherefrom connector is receiving service.<br/>
		/// If null, the value returned by <see cref="ServiceGateConnector.ServerUrl"/> must be used.
		/// </summary>
		internal Uri _CurrentApplicationServerUrl;

		/// <summary>
		/// If true then operation will be reran once when time out exception will be cought during process request or process xml operation.
		/// </summary>
		private bool _TryOnceMoreIfRequestTimedOut = false;

		int _CrashedConnectionCount_ERROR = 0;
		int _CrashedConnectionCount_Exception = 0;

		private int _SubtractKeepAlive = 10;

		private ServerVersionInfo _ServerVersion;

		private DbProfileList _DbProfiles;

		long _KeepAliveCounter = 0;
		long _ProcessXmlCallCount = 0;

		private long _ProcessXmlAsyncCallCount = 0;
		private long _ProcessXmlAsyncCallCompletedCount = 0;

		/// <summary>
		/// An instance of proxy of WsData web service. Use for GetInfoAsmx calls.
		/// </summary>
		private readonly WsDataProxy _WsGetInfoProxy;
		/// <summary>
		/// An instance of proxy of WsXmlMessageProcessing web service. 
		/// Used for the rest of operations.
		/// </summary>
		private readonly WsServiceGateProxy _WsServiceGateProxy;

		private string _SessionToken;

		private readonly IServiceGateTimer _KeepAliveTimer;
		private readonly IServiceGateTimer _SessionActivityTimer;

		internal class InternalUserState
		{
			internal readonly Guid Id = Guid.NewGuid();
			internal readonly string Request = null;
			internal readonly object UserState = null;
			internal readonly bool FirstTry;


			internal InternalUserState(string request, object userState, bool firstTry)
			{
				this.Request = request;
				this.UserState = userState;
				this.FirstTry = firstTry;
			}

			public override int GetHashCode()
			{
				return this.Id.GetHashCode();
			}
			public override bool Equals(object obj)
			{
				if (obj == null || !(obj is InternalUserState))
					return false;
				InternalUserState other = (InternalUserState)obj;
				return other.Id == this.Id;
			}
			public static bool operator ==(InternalUserState state1, InternalUserState state2)
			{
				if ((object)state1 != null)
					return state1.Equals(state2);
				return (object)state2 == null;
			}
			public static bool operator !=(InternalUserState state1, InternalUserState state2)
			{
				if ((object)state1 != null)
					return !state1.Equals(state2);
				return (object)state2 != null;
			}
		}

		// id2015
		/// <summary>
		/// Session token of the session when <see cref="SessionDurability"/> = <see cref="SessionDurabilityType.Suspensive"/>
		/// and no current activity is processing and suspensive session is suspenend.
		/// </summary>
		private const string SUSPENDED_SESSION_TOKEN = "SUSPENDED_SESSION";
		// id2015

		#endregion

		#region Constructor & destructor

		/// <summary>
		/// Creates an instance of WsServiceGateConnector class.
		/// </summary>
		/// <param name="serverUrl">The application server URL.</param>
		/// <param name="settings"></param>
		/// <exception cref="ArgumentNullException">serverUrl is null reference.</exception>
		public WsServiceGateConnector(Uri serverUrl, ServiceGateConnectorSettings settings) 
			:base(serverUrl, settings)
		{
			if (serverUrl == null)
				throw new ArgumentNullException("serverUrl");
			// Redirection starts from the configured server. Later GETREDIRECTINFO calls resolve
			// against this field.
			this._RedirectionServer = this.ServerUrl;

			// Removing before adding keeps one copy of this handler in the process-wide callback,
			// so creating many connectors does not stack duplicates. Because the callback is
			// static, the rule that only certificates with no policy errors are accepted applies
			// to every HTTPS call in the process.
			ServicePointManager.ServerCertificateValidationCallback = 
				(RemoteCertificateValidationCallback)Delegate.Remove(ServicePointManager.ServerCertificateValidationCallback, new RemoteCertificateValidationCallback(CheckValidationCertResult));
			ServicePointManager.ServerCertificateValidationCallback =
				(RemoteCertificateValidationCallback)Delegate.Combine(ServicePointManager.ServerCertificateValidationCallback, new RemoteCertificateValidationCallback(CheckValidationCertResult));

			this._WsGetInfoProxy = new WsDataProxy();
			this._WsServiceGateProxy = new WsServiceGateProxy();

			// The proxies need the settings applied before any call, and the timers need the
			// proxies already built.
			_InitWebServiceProxies();

			this._KeepAliveTimer = new ServiceGateTimer();
			if (this._Settings.SessionDurability == SessionDurabilityType.Suspensive)
			{
				// The activity timer exists only for suspensive sessions. Every use of it goes
				// through the start and stop helpers, which also check for null.
				this._SessionActivityTimer = new ServiceGateTimer();
			}
			_InitTimers();
		}
		private void _InitWebServiceProxies()
		{
			this._WsGetInfoProxy.Url = UriHelper.AppendRelativeUri(this._RedirectionServer, this._Settings.RedirectionServiceLocation);
			this._WsGetInfoProxy.Credentials = this._Settings.Credentials;
			this._WsGetInfoProxy.Proxy = this._Settings.Proxy;
			this._WsGetInfoProxy.ConfigureAwait = this._Settings.ConfigureAwait;

			this._WsServiceGateProxy.Timeout = (int)this._Settings.RequestTimeout.TotalMilliseconds;
			this._WsServiceGateProxy.Credentials = this._Settings.Credentials;
			this._WsServiceGateProxy.Proxy = this._Settings.Proxy;
			this._WsServiceGateProxy.ConfigureAwait = this._Settings.ConfigureAwait;
		}
		private void _InitTimers()
		{
			this._KeepAliveTimer.SetElapsedEvent(_KeepAliveTimer_Tick);

			if (this._Settings.SessionDurability == SessionDurabilityType.Suspensive)
			{
				// A one-shot timer: it suspends the session once after SuspensiveSessionExpiration
				// of idleness and does not repeat until it is started again.
				this._SessionActivityTimer.AutoReset = false;
				this._SessionActivityTimer.Interval = this._Settings.SuspensiveSessionExpiration.TotalMilliseconds;
				this._SessionActivityTimer.SetElapsedEvent(_SessionActivityTimer_Tick);
			}
		}
        private void _KeepAliveTimer_Tick(object sender, System.Timers.ElapsedEventArgs e)
		{
			using (TraceScope ts = Trace.CreateScope("_KeepAliveTimer_Tick", "Interval={0}", TimeSpan.FromMilliseconds(this._KeepAliveTimer.Interval)))
			{
				// KeepAlive throws InvalidOperationException when the connector is not logged on.
				// In that case the exception escapes this timer handler.
				this.KeepAlive();
			}
		}

        /// <summary>
        /// Logics on expiration of suspensive session timeout.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _SessionActivityTimer_Tick(object sender, System.Timers.ElapsedEventArgs e)
		{
            using (TraceScope ts = Trace.CreateScope("_SessionActivityTimer_Tick", "Interval={0}", TimeSpan.FromMilliseconds(this._SessionActivityTimer.Interval)))
			{
				// Suspension runs on a timer thread while a request may be starting. ProcessXml
				// stops this timer before waking the session to narrow that window.
				_SuspendSuspensiveSession();
            }
		}
		#endregion
		/// <summary>
		/// If the connector is logged on, calls ServiceGate:LogOff() operation.
		/// </summary>
		/// <exception cref="RequestFailedException">
		/// The connector is not logged on.<br/>
		/// Call of LogOff operation failed.<br/>
		/// </exception>
		public override void LogOff()
		{
			this._LogOffAsync().Wait();
		}
		public override Task LogOffAsync(CancellationToken cancellationToken = default(CancellationToken))
		{
			return _LogOffAsync(cancellationToken);
		}
		/// <summary>
		/// Suspendes current suspensive session.<br/>
		/// Should be called only when <see cref="SessionDurability"/> == <see cref="SessionDurabilityType.Suspensive"/>.<br/>
		/// This method tryies to calls LogOff method and finaly sets SessionToken to <see cref="SUSPENDED_SESSION_TOKEN"/>.
		/// </summary>
		private void _SuspendSuspensiveSession()
		{
			using (TraceScope ts = Trace.CreateScope("_SuspendSuspensiveSession"))
			{
				try
				{
					// ID2015 volat jen kdy≈æ je connector Logged On!
					if (this.LoggedOn)
					{
						// LogOff is attempted only when a token exists. Any failure is traced and
						// swallowed so that the finally block always marks the session as
						// suspended.
						this._CallLogOffAsync().Wait();
					}
				}
				catch (Exception ex)
				{
					ts.WriteCaughtException(ex);
					// nevypada≈° z metody!
				}
				finally
				{
					//SessionToken invalidation; a connector that is not logged on stays so
					if (this.LoggedOn)
						this.SessionToken = WsServiceGateConnector.SUSPENDED_SESSION_TOKEN;
				}
			}
		}

		private async Task<string> _CallLogOffAsync(CancellationToken cancellationToken = default(CancellationToken))
		{
			using (TraceScope ts = Trace.CreateScope("_CallLogOff"))
			{
				// ID2015 if suspensive session then log off suspended!!
                if (this._IsSuspensiveSessionSuspended())
				{
                    ts.WriteInfo("Suspensive Session Already Sespended.");
					return "1";
				}

				// ID2015
				this._WsServiceGateProxy.Timeout = (int)this._Settings.LogOffTimeout.TotalMilliseconds;
                string result;
                if (this._WsServiceGateProxy.ConfigureAwait.HasValue)
                    result = await this._WsServiceGateProxy.LogOffAsync(this.SessionToken, cancellationToken).ConfigureAwait(this._WsServiceGateProxy.ConfigureAwait.Value);
                else
                    result = await this._WsServiceGateProxy.LogOffAsync(this.SessionToken, cancellationToken);
                // An empty result counts as failure, the same as an "ERROR:" prefix.
                if (String.IsNullOrEmpty(result) || result.StartsWith("ERROR:"))
					throw ConnectorException.CreateException(ts, ConnectorErrorType.ErrorResponse,
						string.Format("ServiceGate.LogOff call failed with the result as follows: {0}", result));
				return result;
			}
		}

		private async Task _LogOffAsync(CancellationToken cancellationToken = default(CancellationToken))
		{

			using (TraceScope ts = Trace.CreateScope("_LogOff"))
			{
				try
				{
					if (!this.LoggedOn)
						throw ConnectorException.CreateException(ts, ConnectorErrorType.NotLoggedOn, "ServiceGate.LogOff call failed, call LogOn first.");

                    if (this._WsServiceGateProxy.ConfigureAwait.HasValue)
                        await this._CallLogOffAsync(cancellationToken).ConfigureAwait(this._WsServiceGateProxy.ConfigureAwait.Value);
                    else
                        await this._CallLogOffAsync(cancellationToken);
                }
				finally
				{
					// The token is cleared even when the server call fails. The connector then
					// counts as logged off and its timers are stopped by the SessionToken setter.
					this.SessionToken = null;
				}
			}
		}

		/// <summary>
		/// Tries to log off; failures are traced and not thrown.
		/// </summary>
		/// <param name="cancellationToken">An optional token to control cancellation in async calls.</param>
		/// <returns>True if the log off succeeded.</returns>
		public override async Task<bool> TryLogOffAsync(CancellationToken cancellationToken = default(CancellationToken))
		{
			using (TraceScope ts = Trace.CreateScope("TryLogOff"))
			{
				// Stays false on any exception, including NotLoggedOn and cancellation, so callers
				// only ever see a bool.
				bool retval = false;
				try
				{
					if (this._Settings.ConfigureAwait.HasValue)
						await this._LogOffAsync(cancellationToken).ConfigureAwait(this._Settings.ConfigureAwait.Value);
					else
						await this._LogOffAsync(cancellationToken);
					retval = true;
				}
				catch (Exception ex)
				{
					ts.WriteCaughtException(ex);
				}
				return retval;
			}
		}

		/// <summary>
		/// Processes the specified request.
		/// </summary>
		/// <param name="request">Request to be processed.</param>
		/// <returns>Response to the request.</returns>
		/// <exception cref="ConnectorException">
		/// The connector returns a result that cannot be converted to ServiceGateResponse instance.<br/>
		/// The ProcessXml service call failed with an error message.
		/// </exception>
		/// <exception cref="RequestProcessingException">
		/// ThrowExceptionOnFailureResponse on connector settings is true
		/// and response returned by the connector is failure.
		/// </exception>
		public override ServiceGateResponse ProcessRequest(ServiceGateRequest request)
		{
			string xmlRequest = request.BuildOutput();
			string xmlResult = this.ProcessXml(xmlRequest);
			ServiceGateResponse response = (ServiceGateResponse)ServiceGateMessage.GetFromXml(xmlResult);
			// Failure responses throw only when ThrowExceptionOnFailureResponse is set. Otherwise
			// the caller must check response.State.
			if (response.State == ResponseState.Failure && this._Settings.ThrowExceptionOnFailureResponse)
			{
				throw new RequestProcessingException(response);
			}
			return response;
		}

		/// <summary>
		/// Processes the specified request.
		/// </summary>
		/// <param name="request">Request to be processed.</param>
		/// <returns>Response to the request.</returns>
		/// <exception cref="ConnectorException">
		/// The connector returns a result that cannot be converted to ServiceGateResponse instance.<br/>
		/// The ProcessXml service call failed with an error message.
		/// </exception>
		/// <exception cref="RequestProcessingException">
		/// ThrowExceptionOnFailureResponse on connector settings is true
		/// and response returned by the connector is failure.
		/// </exception>
		public override async Task<ServiceGateResponse> ProcessRequestAsync(ServiceGateRequest request, CancellationToken cancellationToken = default(CancellationToken))
		{
            string xmlRequest = request.BuildOutput();

			Exception error = null;
			ServiceGateResponse response = null; 
			try
			{
                string result;

                if (this._Settings.ConfigureAwait.HasValue)
                    result = await this.ProcessXmlAsync(xmlRequest, cancellationToken).ConfigureAwait(this._Settings.ConfigureAwait.Value);
                else
                    result = await this.ProcessXmlAsync(xmlRequest, cancellationToken);

                using (TraceScope ts = Trace.CreateScope("_ProcessXmlCompleted"))
                {
                    // A reply with an "ERROR:" prefix or a <RESULT error is turned into an
                    // exception here. The catch below then applies the retry rules to it, the same
                    // as to a transport failure, and raises the completed event.
                    error = _CreateExceptionFromResult(ts, result);
                    if (error == null)
                    {
                        response = (ServiceGateResponse)ServiceGateMessage.GetFromXml(result);
                        this.InvokeProcessRequestCompletedEvent(new ProcessRequestCompletedEventArgs(response, error, false));
                        if (response.State == ResponseState.Failure && this._Settings.ThrowExceptionOnFailureResponse)
                            throw new RequestProcessingException(response);

                        return response;
                    }
                    else
                    {
                        throw error;
                    }
                }
            }
            catch (Exception ex) when (!(ex is RequestProcessingException))
            {
                using (TraceScope ts = Trace.CreateScope("_ProcessXmlCompleted"))
                {
                    error = ex;
                    ts.WriteCaughtException(error);

                    // Exactly one retry is made, after a fresh log-on, and never once cancellation
                    // has been requested. Errors from the retried call are not retried again.
                    if (!cancellationToken.IsCancellationRequested && this._ShouldTryProcessRequestOnceMore(error))
                    {
                        bool loggedOn;
                        try
                        {
                            //further attempts will be made after the connector is logged on again
                            if (this._Settings.ConfigureAwait.HasValue)
                                loggedOn = await this._TryLogOffAndOnAsync(cancellationToken, false).ConfigureAwait(this._Settings.ConfigureAwait.Value);
                            else
                                loggedOn = await this._TryLogOffAndOnAsync(cancellationToken, false);
                        }
                        catch (Exception logOnException)
                        {
                            // A failed re-log-on is reported with the original error text, and the
                            // log-on failure is kept as the inner exception.
                            throw new InvalidOperationException(ThrowHelper.BuildExceptionString(ex, false), logOnException);
                        }
                        // A re-log-on that fails gives the original error, as ProcessXml does, and
                        // no retry with the old token.
                        if (!loggedOn)
                        {
                            this.InvokeProcessRequestCompletedEvent(new ProcessRequestCompletedEventArgs(null, error, false));
                            throw;
                        }

                        // The retry calls the proxy directly, not ProcessXmlAsync, so it is
                        // counted here to keep the started and completed counts balanced.
                        Interlocked.Increment(ref this._ProcessXmlAsyncCallCount);
                        this._StopSessionActivityTimer();

                        string result;
                        try
                        {
                            if (this._Settings.ConfigureAwait.HasValue)
                                result = await this._WsServiceGateProxy.ProcessXmlAsync(this.SessionToken, xmlRequest, cancellationToken).ConfigureAwait(this._Settings.ConfigureAwait.Value);
                            else
                                result = await this._WsServiceGateProxy.ProcessXmlAsync(this.SessionToken, xmlRequest, cancellationToken);
                        }
                        finally
                        {
                            this._CompleteProcessXmlAsyncCall();
                        }
                        using (TraceScope ts2 = Trace.CreateScope("_ProcessXmlCompletedAgain"))
                        {
                            error = _CreateExceptionFromResult(ts2, result);
                            if (error == null)
                            {
                                response = (ServiceGateResponse)ServiceGateMessage.GetFromXml(result);
                                this.InvokeProcessRequestCompletedEvent(new ProcessRequestCompletedEventArgs(response, null, false));
                                if (response.State == ResponseState.Failure && this._Settings.ThrowExceptionOnFailureResponse)
                                    throw new RequestProcessingException(response);

                                return response;
                            }
                            else
                            {
                                this.InvokeProcessRequestCompletedEvent(new ProcessRequestCompletedEventArgs(null, error, false));

                                throw error;
                            }
                        }
                    }
                    else
                    {
                        this.InvokeProcessRequestCompletedEvent(new ProcessRequestCompletedEventArgs(null, error, false));
                        // "throw ex" resets the stack trace of the original exception.
                        throw ex;
                    }
                }
            }
        }

		/// <summary>
		/// Calls ProcessXml service operation with the given xml string and returns the result as string.
		/// </summary>
		/// <param name="xmlMessage">An xml containing the request.</param>
		/// <returns>An xml containing the answer.</returns>
		/// <exception cref="RequestFailedException">
		/// - the operation was called without being logged on,<br/>
		/// - ProcessXml call returned an error message,<br/>
		/// - XML returned by ProcessXml call contains an error message.
		/// </exception>
		public override string ProcessXml(string xmlMessage)
		{
			using (TraceScope ts = Trace.CreateScope("ProcessXml"))
			{
				// id2015 P≈òED ProcessXml mus√≠m z odstranit timer - aby sem nevlet≈° logon pro Suspensive kdy≈æ je uz generovan√Ω Xml
                this._StopSessionActivityTimer();

                if (this._Settings.ConfigureAwait.HasValue)
                {
                    // ConfigureAwait's return value is discarded, so that call has no effect.
                    // Wait() blocks the calling thread either way.
                    var task = this._WakeUpSuspensiveSession();
                    task.ConfigureAwait(this._Settings.ConfigureAwait.Value);
                    task.Wait();
                }
                else
                    this._WakeUpSuspensiveSession().Wait();

				try
				{
					//id2015 - NA EXCEPTION kter√° nema v sobe ERROR line se opakuje!!
					this._StopSessionActivityTimer();

					return this._ProcessXmlOnlyOnce(xmlMessage);
				}
				catch (Exception ex)
				{
					bool tryOnceMore = this._ShouldTryProcessRequestOnceMore(ex);
					ts.WriteCaughtException(ex, "tryOnceMore={0}", tryOnceMore);

					if (tryOnceMore)
					{
						//another attempt will be made after the connector is logged on again
						if (this._TryLogOffAndOnAsync().Result)
						{
							return this._ProcessXmlOnlyOnce(xmlMessage);
						}
						else
						{
							throw;
						}
					}
					else
					{    // id2015
						throw;
					}
				}
				finally // id2015 - spust√≠ timer na ka‚Äöde ukonƒçen√≠ aktivity s SuspensiveSession. (Zde tak√© pou≈æit√Ω return z metody nepreru≈°√≠ spu≈°tƒõn√≠ Finally na konci celeho try!)
				{
					// Runs on every exit, including returns and throws, so each finished request
					// restarts the idle countdown.
					this._StartSessionActivityTimer();
				}
			}
		} // ProcessXml(string xmlMessage)

		private async Task _WakeUpSuspensiveSession()
        {
            // Does nothing unless the durability is suspensive and the token equals the suspended
            // marker.
            if (!this._IsSuspensiveSessionSuspended())
				return;

            if (this._Settings.ConfigureAwait.HasValue)
                await this._TryLogOffAndOnAsync(checkConnectorIsLoggedOn: true).ConfigureAwait(this._Settings.ConfigureAwait.Value);
            else
                await this._TryLogOffAndOnAsync(checkConnectorIsLoggedOn: true);
        }

		/// <summary>
		/// Retry rules: ConnectorException only for ErrorResponse, so NotLoggedOn is never retried;
		/// WebException always, except a timeout, which is retried only if
		/// _TryOnceMoreIfRequestTimedOut is set (false here); IOException always; anything else
		/// never.
		/// </summary>
		private bool _ShouldTryProcessRequestOnceMore(Exception ex)
		{
			if (ex == null)
				throw new ArgumentNullException("ex");

			bool shouldTryOnceMore;
			if (ex is ConnectorException)
			{
				shouldTryOnceMore = ((ConnectorException)ex).ErrorType == ConnectorErrorType.ErrorResponse;
			}
			else if (ex is WebException)
			{
				WebException web = (WebException)ex;
				if (web.Status == WebExceptionStatus.Timeout)
				{
					shouldTryOnceMore = this._TryOnceMoreIfRequestTimedOut;
				}
				else
				{
					shouldTryOnceMore = true;
				}
			}
			else if (ex is System.IO.IOException)
			{
				// occurs during deserialization of web service response when connection break down occurs
				shouldTryOnceMore = true;
			}
			else
			{
				shouldTryOnceMore = false;
			}
			return shouldTryOnceMore;
		}

		/// <summary>
		/// Calls ProcessXmlAsync service operation with the given xml string and returns the result as string.
		/// </summary>
		/// <param name="request">An xml containing the request.</param>
		/// <returns>Answer xml.</returns>
		/// <exception cref="RequestFailedException">
		/// - the operation was called without being logged on,<br/>
		/// - ProcessXml call returned an error message,<br/>
		/// - XML returned by ProcessXml call contains an error message.
		/// </exception>
		public override async Task<string> ProcessXmlAsync(string request, CancellationToken cancellationToken = default(CancellationToken))
		{
			using (TraceScope ts = Trace.CreateScope("ProcessXmlAsync"))
			{
                if (this._Settings.ConfigureAwait.HasValue)
                    await this._WakeUpSuspensiveSession().ConfigureAwait(this._Settings.ConfigureAwait.Value);
                else
                    await this._WakeUpSuspensiveSession();

				// Counted before the await, and completed on every exit, failures included.
				Interlocked.Increment(ref this._ProcessXmlAsyncCallCount);
				this._StopSessionActivityTimer();

				this._WsServiceGateProxy.Timeout = (int)this._Settings.RequestTimeout.TotalMilliseconds;
                string ret;
                try
                {
                    if (this._Settings.ConfigureAwait.HasValue)
                        ret = await this._WsServiceGateProxy.ProcessXmlAsync(this.SessionToken, request, cancellationToken).ConfigureAwait(this._Settings.ConfigureAwait.Value);
                    else
                        ret = await this._WsServiceGateProxy.ProcessXmlAsync(this.SessionToken, request, cancellationToken);
                }
                finally
                {
                    this._CompleteProcessXmlAsyncCall();
                }

                return ret;
			}
		}

		/// <summary>
		/// Counts a finished async call, failed or not. The activity timer restarts only when every
		/// started async call has completed: 3 started and 2 completed keeps it stopped, 3 and 3 starts it.
		/// </summary>
		private void _CompleteProcessXmlAsyncCall()
		{
			if (Interlocked.Increment(ref this._ProcessXmlAsyncCallCompletedCount) == Interlocked.Read(ref this._ProcessXmlAsyncCallCount))
				this._StartSessionActivityTimer();
		}

		private void _CheckLogOnInfoIsNotNull()
		{
			if (this.LogOnInfo == null)
				throw new InvalidOperationException("Internal error in WsServiceGateConnector (_CheckLogOnInfoIsNotNull call failed). LogOnInfo is null.");
		}

		/// <summary>
		/// Wake-up calls this with the suspended marker as the token, so checkConnectorIsLoggedOn
		/// passes and the log-off returns "1" without contacting the server.
		/// </summary>
		private async Task<bool> _TryLogOffAndOnAsync(CancellationToken cancellationToken = default(CancellationToken), bool checkConnectorIsLoggedOn = true)
		{
			using (TraceScope ts = Trace.CreateScope("_TryLogOffAndOn"))
			{
				if (checkConnectorIsLoggedOn)
				{
					if (!this.LoggedOn)
					{
						Exception ex = new InvalidOperationException("Internal system error. _TryLogOffAndOn: Not looged on!");
						ts.WriteExceptionToBeThrown(ex);
						throw ex;
					}
				}
				 // The credentials of the last log-on are required for the re-log-on.
				 this._CheckLogOnInfoIsNotNull();

				//during log on
				// its necessary to keep the old SessionToken
				string originalToken = this.SessionToken;
				bool retval = false;

				try
				{
					if (this._Settings.ConfigureAwait.HasValue)
					{
						await this.TryLogOffAsync(cancellationToken).ConfigureAwait(this._Settings.ConfigureAwait.Value);
						retval = await this._TryLogOnViaCurrentLogOnInfo(cancellationToken).ConfigureAwait(this._Settings.ConfigureAwait.Value);
					}
					else
					{
						await this.TryLogOffAsync(cancellationToken);
						retval = await this._TryLogOnViaCurrentLogOnInfo(cancellationToken);
					}
				}
				finally
				{
					if (this.SessionToken == null)
					{
						this.SessionToken = originalToken;
					}
				}

				return retval;
			}
		}

		private async Task<bool> _TryLogOnViaCurrentLogOnInfo(CancellationToken cancellationToken = default(CancellationToken))
		{
			using (TraceScope ts = Trace.CreateScope("_TryLogOnViaCurrentLogOnInfo"))
			{
				this._CheckLogOnInfoIsNotNull();

				bool retval = false;
				try
				{
					if (this._Settings.ConfigureAwait.HasValue)
						await this._LogOnAsync(this.LogOnInfo, cancellationToken).ConfigureAwait(this._Settings.ConfigureAwait.Value);
					else
						await this._LogOnAsync(this.LogOnInfo, cancellationToken);
					retval = true;
				}
				catch (Exception ex)
				{
					ts.WriteCaughtException(ex);
				}
				return retval;
			}
		}

		/// <summary>
		/// Is the suspensive session suspended.<br/>
		/// See also <see cref="WsServiceGateConnector.SessionDurability"/> and
		/// <see cref="WsServiceGateConnector.SuspensiveSessionExpiration"/> properties.
		/// </summary>
		private bool _IsSuspensiveSessionSuspended()
		{
            if (this._Settings.SessionDurability != SessionDurabilityType.Suspensive)
                return false;
			// This is an exact string match against a sentinel. A real server token equal to the
			// marker would be taken as suspended.
			return this.SessionToken == WsServiceGateConnector.SUSPENDED_SESSION_TOKEN;
		}

		/// <summary>
		/// Calls ProcessXml service operation with the given xml string and returns the result as string.
		/// </summary>
		/// <param name="xmlMessage">An xml containing the request.</param>
		/// <returns>An xml containing the answer.</returns>
		/// <exception cref="RequestFailedException">
		/// - the operation was called without being logged on,<br/>
		/// - ProcessXml call returned an error message,<br/>
		/// - XML returned by ProcessXml call contains an error message.
		/// </exception>
		private string _ProcessXmlOnlyOnce(string xmlMessage)
		{
			using (TraceScope ts = Trace.CreateScope("_ProcessXmlOnlyOnce"))
			{
				//id2015
				string result = null;

				// This check passes on the suspended marker as well, because LoggedOn only tests
				// for null.
				if (!this.LoggedOn)
					throw ConnectorException.CreateException(ts, ConnectorErrorType.NotLoggedOn, "ProcessXml call failed because connector is not logged on.");
				this._WsServiceGateProxy.Timeout = (int)this._Settings.RequestTimeout.TotalMilliseconds;
				this._ProcessXmlCallCount++;
				result = this._WsServiceGateProxy.ProcessXml(this.SessionToken, xmlMessage);

				//createException
				Exception ex = _CreateExceptionFromResult(ts, result);
				if (ex != null)
				{
					Trace.WriteExceptionToBeThrown(ts, ex);
					throw ex;
				}
				return result;
			}
		}

		/// <summary>
		/// Checks if the result contains an error message or whether it is null reference or empty string.
		/// </summary>
		/// <param name="result">The result of xml processing.</param>
		/// <returns>
		/// - null reference when result does not contain an error message and is not null or empty string.<br/>
		/// - a newly created RequestFailedException with error description when result contains an error message
		/// or is null or is empty string.
		/// </returns>
		private static Exception _CreateExceptionFromResult(TraceScope ts, string result)
		{
			// The order matters: empty, then an "ERROR:" prefix, then an XML error; any other text
			// is a success. The format string has no placeholder, so the argument is ignored.
			if (string.IsNullOrEmpty(result))
				return ConnectorException.CreateException(ts, ConnectorErrorType.ErrorResponse,
					string.Format("ProcessXml call failed because null reference or empty string was returned.", result));
			else if (result.StartsWith("ERROR:"))
				return ConnectorException.CreateException(ts, ConnectorErrorType.ErrorResponse,
					string.Format("ProcessXml call failed with the following result: «{0}».", result));
			else if (result.StartsWith("<RESULT "))//An exception to be thrown
				return _ReadErrorResultXmlMessage(ts, result);
			else//No exception to be throw
				return null;
		}
		/// <summary>
		/// Reads xml which should contain an error message and returns a newly created RequestFailedException instance
		/// with the error message.
		/// </summary>
		/// <param name="xml">Xml, which is expected to contain an error message.</param>
		/// <returns>A new RequestFailedException instance.</returns>
		private static ConnectorException _ReadErrorResultXmlMessage(TraceScope ts, string xml)
		{
			XmlDocument doc = new XmlDocument();
			// LoadXml throws on malformed XML, and that exception is thrown instead of a
			// ConnectorException.
			doc.LoadXml(xml);

			string message = string.Empty;
			XmlElement msgText = doc.SelectSingleNode(@"/RESULT/DETAIL/TEXT") as XmlElement;
			if (msgText != null && msgText.InnerText != null)
			{
				// A missing /RESULT/DETAIL/TEXT node yields an empty message, not a null one.
				message = msgText.InnerText.Trim();
			}
			return ConnectorException.CreateException(ts, ConnectorErrorType.ErrorResponse,
				string.Format("ProcessXml call failed with the following result: «{0}».", message));
		}
		#region Description

		/// <summary>
		/// Gets the number of connection crashes.
		/// </summary>
		private int CrashedConnectionCount
		{
			get { return this._CrashedConnectionCount_ERROR + this._CrashedConnectionCount_Exception; }
		}


		/// <summary>
		/// KeepAlive result can be an error if connector is logged on.
		/// </summary>
		protected override void KeepAlive()
		{
			using (TraceScope ts = Trace.CreateScope("KeepAlive"))
			{
				if (!this.LoggedOn)
				{
					throw new InvalidOperationException("KeepAlive: Not logged on!");
				}

                // A suspended session sends no keep-alive. The timer stays stopped until a log-on
                // calls KeepAlive again.
                if (this.LoggedOn &&
                    this._Settings.SessionDurability == SessionDurabilityType.Suspensive &&
                    this._IsSuspensiveSessionSuspended())
				{
					// ID2015
					this._KeepAliveTimer.Stop();
					return;
				}

				try
				{
					this._KeepAliveCounter++;


					// Stopped during the call so that a slow reply cannot overlap with the next
					// tick. The finally block restarts it.
					this._KeepAliveTimer.Stop();

					this._WsServiceGateProxy.Timeout = (int)this._Settings.KeepAliveTimeout.TotalMilliseconds;

					string keepAliveResult = this._WsServiceGateProxy.KeepAlive(this.SessionToken);

					// This check accepts "ERROR" with no colon, unlike the other result checks.
					if (string.IsNullOrEmpty(keepAliveResult) || keepAliveResult.StartsWith("ERROR"))
					{
						// The error count only grows until a successful keep-alive resets it. Each
						// failure but that of the first keep-alive after a log-on triggers a full
						// log-off and log-on, so the log-on's own keep-alive cannot recurse.
						this._CrashedConnectionCount_ERROR++;
						if (this._KeepAliveCounter > 1)
							(this._TryLogOffAndOnAsync(checkConnectorIsLoggedOn: true)).Wait();
					}
					else
					{
						this._CrashedConnectionCount_ERROR = 0;
						this._CrashedConnectionCount_Exception = 0;
						// The reply is a session lifetime in seconds. Pinging 10 s early keeps it
						// alive; example: "300" gives (300 - 10) * 1000 = 290000 ms. A non-numeric
						// reply throws and goes to the catch. A value of 10 or less gives an
						// interval of zero or below.
						int delay = int.Parse(keepAliveResult);
						this._KeepAliveTimer.Interval = (delay - this._SubtractKeepAlive) * 1000;
					}
				}
				catch (Exception ex)
				{
					ts.WriteCaughtException(ex);
					this._CrashedConnectionCount_Exception++;
					if (this._KeepAliveCounter > 1)
						(this._TryLogOffAndOnAsync(checkConnectorIsLoggedOn: true)).Wait();
				}
				finally
				{
					this._KeepAliveTimer.Start();
				}
			}
		}
		#endregion

		/// <summary>
		/// Gets a value indicating whether the connector is logged on.
		/// </summary>
		public override bool LoggedOn
		{
			// The suspended marker counts as logged on. Only null means logged off.
			get { return this.SessionToken != null; }
		}

		/// <summary>
		/// Gets GetInfoAsmx web service URL of a server with which the connector is currently working.
		/// </summary>
		public override Uri CurrentApplicationServerUrl
		{
			get
			{
				// This is computed lazily once and then cached. _GetRedirectInfo blocks on a
				// network call.
				if (_CurrentApplicationServerUrl == null)
					_CurrentApplicationServerUrl = this._GetRedirectInfo();
				return _CurrentApplicationServerUrl;
			}
		}

		/// <summary>
		/// Checks the given web API token on the application server.
		/// </summary>
		/// <param name="webApiToken">The token to be checked.</param>
		/// <param name="cancellationToken">An optional token to control cancellation in async calls.</param>
		/// <returns>
		/// The checking result; its validity is unknown (null) when the server does not return any result.
		/// </returns>
		public override async Task<WebTokenCheckingResult> CheckWebApiTokenAsync(string webApiToken, CancellationToken cancellationToken = default(CancellationToken))
		{
			WebTokenCheckingResult result = new WebTokenCheckingResult() { IsValid = false };
			try
			{
				// The token goes straight into the attribute text without escaping, so quotes in
				// it change the options string.
				string options = " WebApiToken=\"" + (webApiToken ?? string.Empty) + "\"";
				string strXmlResult = await this._GetInfoFromDataAsmxAsync("CHECKWEBAPITOKEN", options, false, cancellationToken);
				// An empty reply gives an unknown validity (null) rather than invalid.
				if (string.IsNullOrWhiteSpace(strXmlResult))
				{
					return new WebTokenCheckingResult()
					{
						IsValid = null,
						Message = string.Format("Web API token checking result was not returned. Probably older version then 46.24.50 is installed on '{0}'.", this.ServerUrl)
					};
				}

				XmlReaderSettings readerSettings = new XmlReaderSettings()
				{
					IgnoreComments = true,
					IgnoreProcessingInstructions = true,
					IgnoreWhitespace = true,
					ConformanceLevel = ConformanceLevel.Fragment
				};
				using (System.IO.StringReader sr = new System.IO.StringReader(strXmlResult))
				using (XmlReader reader = XmlReader.Create(sr, readerSettings))
				{
					reader.MoveToContent();

					string strIsValid = reader.HasAttributes ? reader.GetAttribute("IsValid") : null;
					if (strIsValid == null)
						result.Message = "Web API token checking result was not found.";

					// "true" or "1" and "false" or "0" are recognised, ignoring case. Any other
					// value leaves IsValid false.
					if (bool.TrueString.Equals(strIsValid, StringComparison.OrdinalIgnoreCase) || strIsValid == "1")
						result.IsValid = true;
					else if (bool.FalseString.Equals(strIsValid, StringComparison.OrdinalIgnoreCase) || strIsValid == "0")
						result.IsValid = false;

					string message = reader.GetAttribute("Message");
					if (!string.IsNullOrWhiteSpace(message))
						result.Message = (string.IsNullOrWhiteSpace(result.Message) ? string.Empty : result.Message + " / ") + message;
				}
			}
			catch (Exception ex)
			{
				// Any failure, including cancellation and parse errors, is reported as invalid
				// with the exception text. The method never throws.
				result.IsValid = false;
				result.Message = ex.Message;
			}
			return result;
		}

		/// <summary>
		/// Version of server application. 
		/// NOTE: avoid to call this property, call <see cref="GetServerVersionAsync(CancellationToken)"/> method instead.
		/// </summary>
		public override ServerVersionInfo ServerVersion
		{
			get
			{
                // This blocks on the async call and can deadlock on a synchronization context.
                return this.GetServerVersionAsync().Result;
			}
		}

        /// <summary>
        /// Gets a version of server application.
        /// </summary>
        /// <param name="cancellationToken">An optional cancellation token. See <see cref="CancellationToken"/> class for details.</param>
        public override async Task<ServerVersionInfo> GetServerVersionAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            // Cached for the life of the connector, with no refresh.
            if (this._ServerVersion != null)
                return this._ServerVersion;

            string result;
            if (this._Settings.ConfigureAwait.HasValue)
                result = await this._GetInfoFromDataAsmxAsync("GETAPPVERSION", string.Empty, true, cancellationToken)
                    .ConfigureAwait(this._Settings.ConfigureAwait.Value);
            else
                result = await this._GetInfoFromDataAsmxAsync("GETAPPVERSION", string.Empty, true, cancellationToken);

            this._ServerVersion = new ServerVersionInfo(result);

            return this._ServerVersion;
        }


		private async Task<string> _GetInfoFromDataAsmxAsync(string code, string value, bool failWhenEmptyResponse, CancellationToken cancellationToken = default(CancellationToken))
		{
			using (TraceScope ts = Trace.CreateScope("_GetInfoFromDataAsmx"))
			{
				// Every call first asks for the redirect target, which is a blocking network call.
				// The proxy URL is then pointed at the resolved server.
				Uri url = this._GetRedirectInfo();
				if (this._CurrentApplicationServerUrl == null)
				{
					this._CurrentApplicationServerUrl = url;
				}
				this._WsGetInfoProxy.Url = UriHelper.AppendRelativeUri(url, this._Settings.RedirectionServiceLocation);

                string result;
                if (this._Settings.ConfigureAwait.HasValue)
                    result = await this._WsGetInfoProxy.GetInfoAsync(code, value, cancellationToken).ConfigureAwait(this._Settings.ConfigureAwait.Value);
                else
                    result = await this._WsGetInfoProxy.GetInfoAsync(code, value, cancellationToken);

				if (result == null)
				{
					throw ConnectorException.CreateException(ts, ConnectorErrorType.ErrorResponse,
						string.Format("{0} call returned null reference.", code));
				}
				// Null always fails. Empty fails only when failWhenEmptyResponse is set; otherwise
				// "" is returned so the caller can treat it as an unsupported operation.
				if (result == string.Empty)
				{
					if (failWhenEmptyResponse)
						throw ConnectorException.CreateException(ts, ConnectorErrorType.ErrorResponse,
							string.Format("{0} call returned empty string.", code));
					return result;
				}
				if (result.StartsWith("ERROR:"))
				{
					throw ConnectorException.CreateException(ts, ConnectorErrorType.ErrorResponse,
						string.Format("{0} call failed with the result as follows: {1}", code, result));
				}
				return result;
			}
		}

		/// <summary>
		/// Gets an array of profile names.
		/// NOTE: avoid to call this property, call <see cref="GetDbProfilesAsync(CancellationToken)"/> method instead.
		/// </summary>
		/// <value>
		/// Null reference is returned if the list is empty or this operation is implemented in the application server
		/// version 44.24.00 and later.
		/// </value>
		/// <remarks>
		/// DbProfile class represents exactly the same item as DbProfileInfo. Id of DbProfile assosiates with Code
		/// field of DbProfileInfo class. Display name for DbProfile assosiates with Name field of DbProfileInfo class. 
		/// </remarks>
		public override string[] DbProfileNames
		{
			get
			{
				return this.DbProfiles.GetNames();
			}
		}

        /// <summary>
        /// Gets available db profiles on the GetInfoAsmx server URL returned by connector's ServerUrl property.
        /// <para>NOTE: avoid to call this property, call <see cref="GetDbProfilesAsync"/> method instead.</para>
        /// </summary>
        /// <remarks>
        /// The call services application server when db profile list is retrieved for the first time. In other cases,
        /// the value will be taken from the cache.
        /// </remarks>
        public override DbProfileList DbProfiles
		{
			get
			{
				return this.GetDbProfilesAsync().Result;
			}
		}


		/// <summary>
		/// Returns array of available languages for current logged on user. If operation is not implemented in connected version of server then sets to null.
		/// </summary>
		/// <exception cref="RequestFailedException">
		/// - the operation was called without being logged on,<br/>
		/// - ProcessXml call returned an error message,<br/>
		/// - XML returned by ProcessXml call contains an error message.
		/// </exception>
		/// <remarks>An array of languages is cached on client.</remarks>
		public override LanguageInfoList Languages
		{
			get
			{
			    return this.GetLanguagesAsync().Result;
			}
		}


		/// <summary>
		/// For directing <see cref="System.Net.ServicePointManager.ServerCertificateValidationCallback"/>.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="certificate"></param>
		/// <param name="chain"></param>
		/// <param name="sslPolicyErrors"></param>
		/// <returns></returns>
		/// <remarks>Returns <code>true</code> only when no SSL policy errors occurred.</remarks>
		internal static bool CheckValidationCertResult(
			object sender,
			X509Certificate certificate,
			X509Chain chain,
			SslPolicyErrors sslPolicyErrors)
		{
			return sslPolicyErrors == SslPolicyErrors.None;
		}



		/// <summary>
		/// Gets a redirected URL if the server is redirected or <see cref="_RedirectionServer"/> field if not. 
		/// </summary>
		private Uri _GetRedirectInfo()
		{
			using (TraceScope ts = Trace.CreateScope("_GetRedirectInfo"))
			{
				this._WsGetInfoProxy.Url = UriHelper.AppendRelativeUri(this._RedirectionServer, this._Settings.RedirectionServiceLocation);
				// Blocks synchronously even when reached from async callers.
				string redirectInfo = this._WsGetInfoProxy.GetInfoAsync("GETREDIRECTINFO", string.Empty, CancellationToken.None).Result;
				// No redirect means the configured server is used as is.
				if (string.IsNullOrEmpty(redirectInfo))
					return this._RedirectionServer;
				if (redirectInfo.StartsWith("ERROR:"))
					throw ConnectorException.CreateException(ts, ConnectorErrorType.ErrorResponse,
						string.Format("GETREDIRECTINFO call failed with the result as follows: {0}", redirectInfo));
				return UriHelper.CreateValidServerUrl(redirectInfo);
			}
		}


        /// <summary>
		/// Gets available db profiles on the GetInfoAsmx server URL returned by connector's ServerUrl property.
		/// </summary>
		/// <remarks>
		/// The call services application server when db profile list is retrieved for the first time. In other cases, 
		/// the value will be taken from the cache.
		/// </remarks>
		public override async Task<DbProfileList> GetDbProfilesAsync(CancellationToken cancellationToken = default(CancellationToken))
		{
			if (this._DbProfiles != null)
				return this._DbProfiles;

			string optionsEx = string.Empty;
            if (!String.IsNullOrEmpty(this.Settings.UserConfigName))
                optionsEx = optionsEx + " c=\"" + this.Settings.UserConfigName + "\"";

			string result;
			if (this._Settings.ConfigureAwait.HasValue)
                result = await this._GetInfoFromDataAsmxAsync("GETDBPROFILES", optionsEx, false, cancellationToken)
					.ConfigureAwait(this._Settings.ConfigureAwait.Value);
			else
                result = await this._GetInfoFromDataAsmxAsync("GETDBPROFILES", optionsEx, false, cancellationToken);

			// The empty reply that older servers give is passed to DbProfileList unchanged, and
			// the result is cached.
			this._DbProfiles = new DbProfileList(result);

			return this._DbProfiles;
		}

		/// <summary>
		/// Get up to date list of available languages. 
		/// </summary>
		/// <param name="cancellationToken">An optional token to control cancellation in async calls.</param>
		/// <returns></returns>
		public override async Task<LanguageInfoList> GetLanguagesAsync(CancellationToken cancellationToken = default(CancellationToken))
		{
			if (this._Languages != null)
				return this._Languages;

			using (TraceScope ts = Trace.CreateScope("_GetLanguages"))
			{
				string result;

				if (this._Settings.ConfigureAwait.HasValue)
                    result = await this._GetInfoFromDataAsmxAsync("GETLANGUAGES", string.Empty, false, cancellationToken)
						.ConfigureAwait(this._Settings.ConfigureAwait.Value);
				else
                    result = await this._GetInfoFromDataAsmxAsync("GETLANGUAGES", string.Empty, false, cancellationToken);

				// Empty means the server lacks GETLANGUAGES. The message names the server version.
				if (result == string.Empty)
				{
					ServerVersionInfo version;
					if (this._Settings.ConfigureAwait.HasValue)
						version = await this.GetServerVersionAsync(cancellationToken).ConfigureAwait(this._Settings.ConfigureAwait.Value);
					else
						version = await this.GetServerVersionAsync(cancellationToken);
					throw ConnectorException.CreateException(ts, ConnectorErrorType.ErrorResponse,
						string.Format("GETLANGUAGES action is implemented in application server version 42/43.31.30 and later, but the current server version is {0}.",
							version.ToString()));
				}

				this._Languages = new LanguageInfoList(result);

				return this._Languages;
			}
		}

		/// <summary>
		/// Gets SessionID as a string part of token before the first comma character: <c>"SESSION_ID, USER_ID, ORACLE_SESSIONID,..."</c>.
		/// </summary>
		public override string SessionId
		{
			get
			{
				if (string.IsNullOrEmpty(this.SessionToken))
					return string.Empty;

				if (!this.SessionToken.Contains(","))
					return string.Empty;

				// Example: "A1, U2, X3" gives "A1". A token with no comma, such as the suspended
				// marker, gives an empty string.
				return this.SessionToken.Substring(0, this.SessionToken.IndexOf(","));
			}
		}

		/// <summary>
		/// Gets or sets the actual session token which is used in KeepAlive call.
		/// </summary>
		/// <value>
		/// When the setter is called with null reference, actual session token and all timers are stopped.
		/// </value>
		private string SessionToken
		{
			get { return this._SessionToken; }
			set
			{
				this._SessionToken = value;
				// ID2015 problem: je tu <<opacne>> pam if value != null) - kdyz chci jinou metodou udelat suspend od logoff - musi timer skoncit.
				if (value == null)
				{
					this._KeepAliveTimer.Stop();
					this._StopSessionActivityTimer();
				}
			}
		}
		#region ID2015 Session Durability Suspensive

        /// <summary>
        /// Is suspensive session suspended.
        /// </summary>
        public override bool IsSuspensiveSessionSespended
		{
			get { return this._IsSuspensiveSessionSuspended(); }
		}

		private void _ClearSessionCounters()
		{
			this._ProcessXmlCallCount = 0;
			this._KeepAliveCounter = 0;

			this._CrashedConnectionCount_ERROR = 0;
			this._CrashedConnectionCount_Exception = 0;
		}

		private void _StartSessionActivityTimer()
		{
			if (this._Settings.SessionDurability == SessionDurabilityType.Suspensive && this._SessionActivityTimer != null)
			{
				this._SessionActivityTimer.Start();
			}
		}
		private void _StopSessionActivityTimer()
		{
			if (this._Settings.SessionDurability == SessionDurabilityType.Suspensive && this._SessionActivityTimer != null)
			{
				this._SessionActivityTimer.Stop();
			}
		}
		#endregion
		/// <summary>
		/// Calls ServiceGate:LogOn() operation.
		/// </summary>
		/// <exception cref="RequestFailedException">
		/// Call of LogOn operation failed.
		/// </exception>
		/// <exception cref="ArgumentNullException">logonInfo is null.</exception>
		public override void LogOn(ILogOnInfo logonInfo)
		{
			// The static lock serializes synchronous log-ons across all connectors. Async log-ons
			// use a different lock, so the two paths do not exclude each other.
			lock (LogOnLock)
			{
				this._LogOnAsync(logonInfo).Wait();
			}
		}
		#region Lock objects
		private static object s_LogOnLock;
		private static object s_LogOnAsyncLock;

		private static object LogOnLock
		{
			get
			{
				// Lazy creation without a race: CompareExchange installs only the first object,
				// and every caller returns the winner.
				if (s_LogOnLock == null)
				{
					object tryForLock = new object();
					Interlocked.CompareExchange(ref s_LogOnLock, tryForLock, null);
				}
				return s_LogOnLock;
			}
		}
		private static object LogOnAsyncLock
		{
			get
			{
				if (s_LogOnAsyncLock == null)
				{
					object tryForLock = new object();
					Interlocked.CompareExchange(ref s_LogOnAsyncLock, tryForLock, null);
				}
				return s_LogOnAsyncLock;
			}
		}
		#endregion

		/// <summary>
		/// Logs on asynchronously to application. 
		/// </summary>
		/// <param name="info">An instance of ILogOnInfo.</param>
		/// <param name="cancellationToken">An optional token to control cancellation in async calls.</param>
		/// <returns>A task that represents the asynchronous operation.</returns>
		public override Task LogOnAsync(ILogOnInfo info, CancellationToken cancellationToken = default(CancellationToken))
		{
			lock (LogOnAsyncLock)
			{
				// The lock covers only the start of the task up to its first await, not the whole
				// log-on.
				return this._LogOnAsync(info, cancellationToken);
			}
		}

		private async Task _LogOnAsync(ILogOnInfo logonInfo, CancellationToken cancellationToken = default(CancellationToken))
		{
			using (TraceScope ts = Trace.CreateScope("_LogOn"))
			{
				if (logonInfo == null)
					throw new ArgumentNullException("logonInfo");

				// A repeated log-on with equal values while logged on does nothing. The suspended
				// marker counts as logged on, so such a call does not wake the session.
				if (this.LoggedOn && this.LogOnInfo.EqualsInValues(logonInfo))
					return;

				try
				{
					this._StopSessionActivityTimer();

					// A clone is stored so that later changes to the caller's object do not affect
					// re-log-ons.
					this.LogOnInfo = logonInfo.Clone();

					//get GetInfoAsmx web service URL
					this._CurrentApplicationServerUrl = this._GetRedirectInfo();

					//set _WsServiceGateProxy url
					this._WsServiceGateProxy.Url = UriHelper.AppendRelativeUri(this._CurrentApplicationServerUrl, this._Settings.ApplicationServiceLocation);

					// A password exactly 256 characters long is declared as already encrypted. Any
					// other length is sent as not encrypted.
					string optionEncryption = "Crypt=" + (
						(logonInfo.Password != null && logonInfo.Password.Length == 256) ? "\"Yes\"" : "\"No\"");

					string optionsEx = optionEncryption;
					if (!String.IsNullOrEmpty(this.Settings.UserConfigName))
						optionsEx = optionsEx + " c=\"" + this.Settings.UserConfigName + "\"";

					//call ProcessXml of ServiceGate
					this._WsServiceGateProxy.Timeout = (int)this._Settings.LogOnTimeout.TotalMilliseconds;

					string result;
					if (this._Settings.ConfigureAwait.HasValue)
					{
						if (!String.IsNullOrEmpty(logonInfo.TOTPCode))
							result = await this._WsServiceGateProxy.LogOnTOTPAsync(
								logonInfo.DbProfile, logonInfo.LoginName, logonInfo.Password,
								logonInfo.TOTPCode, logonInfo.Language, optionsEx, logonInfo.AuthorizationToken?.ToString(), cancellationToken)
								.ConfigureAwait(this._Settings.ConfigureAwait.Value);
						else
							result = await this._WsServiceGateProxy.LogOnAsync(
								logonInfo.DbProfile, logonInfo.LoginName, logonInfo.Password,
								logonInfo.Language, optionsEx, logonInfo.AuthorizationToken?.ToString(), cancellationToken)
								.ConfigureAwait(this._Settings.ConfigureAwait.Value);
					}
					else
					{
						if (!String.IsNullOrEmpty(logonInfo.TOTPCode))
							result = await this._WsServiceGateProxy.LogOnTOTPAsync(
								logonInfo.DbProfile, logonInfo.LoginName, logonInfo.Password,
								logonInfo.TOTPCode, logonInfo.Language, optionsEx, logonInfo.AuthorizationToken?.ToString(), cancellationToken);
						else
							result = await this._WsServiceGateProxy.LogOnAsync(
								logonInfo.DbProfile, logonInfo.LoginName, logonInfo.Password,
								logonInfo.Language, optionsEx, logonInfo.AuthorizationToken?.ToString(), cancellationToken);
					}

					//if error occurred, throw an exception
					if (string.IsNullOrEmpty(result) || result.StartsWith("ERROR:"))
						throw ConnectorException.CreateException(ts, ConnectorErrorType.ErrorResponse,
							string.Format("ServiceGate.LogOn call failed with the result as follows: {0}", result));
					//else
					this.SessionToken = result;
					// This resets the counters for the new session and then calls KeepAlive, which
					// sends the first ping and starts the keep-alive timer with the interval the
					// server returns.
					this._ClearSessionCounters();
					this.KeepAlive();
				}
				finally
				{
					// Runs even when the log-on fails, so the activity timer may start while the
					// connector is not logged on.
					this._StartSessionActivityTimer();
				}
			}
		}
    }
}
