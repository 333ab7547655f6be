namespace Velmetia.WS.ServiceGate
{
	using System.Timers;

	/// <summary>
	/// Implements Velmetia.WS.ServiceGate.IServiceGateTimer by using System.Timers.Timer class.
	/// </summary>
	internal class ServiceGateTimer : IServiceGateTimer
	{
		/// <summary>
		/// Instance of System.Timers.Timer to which is calling delegated.
		/// </summary>
		private Timer _timer = new Timer();

		#region IServiceGateTimer interface support

		/// <summary>Starts SystemTimer.</summary>
		/// <seealso cref="IServiceGateTimer"/>
		public void Start()
		{
			// Elapsed handlers run on a thread-pool thread, so they may run concurrently with the
			// caller.
			_timer.Start();
		}

		/// <summary>Stops SystemTimer.</summary>
		/// <seealso cref="IServiceGateTimer"/>
		public void Stop()
		{
			_timer.Stop();
		}

		/// <summary>Gets or sets SystemTimer.AutoReset property.</summary>
		/// <seealso cref="IServiceGateTimer"/>
		public bool AutoReset
		{
			get { return _timer.AutoReset; }
			// With false, Elapsed fires once per Start.
			set { _timer.AutoReset = value; }
		}

		/// <summary>Gets or sets SystemTimer.Interval property.</summary>
		/// <seealso cref="IServiceGateTimer"/>
		public double Interval
		{
			get { return _timer.Interval; }
			// Milliseconds; values of zero or less are rejected by Timer. The Timer default is
			// 100.
			set { _timer.Interval = value; }
		}

		/// <summary>Sets SystemTimer.Elapsed event.</summary>
		/// <param name="elapsedEventHandler">Event handler for Elapsed event of SystemTimer.</param>
		/// <seealso cref="IServiceGateTimer"/>
		public void SetElapsedEvent(ElapsedEventHandler elapsedEventHandler)
		{
			// Handlers accumulate. Calling this twice with the same handler makes it run twice per
			// tick.
			_timer.Elapsed += elapsedEventHandler;
		}
		#endregion IServiceGateTimer interface support
	}
}
