#region Using Directives
using System;
using System.Threading;
#endregion

namespace Branetor.Common
{
    /// <summary>
    /// Class TimeoutMonitorItem.
    /// </summary>
    public class TimeoutMonitorItem : MonitorItemBase
    {
        #region Private Members

        /// <summary>
        /// The timer
        /// </summary>
        private Timer timer;
        /// <summary>
        /// The timeout
        /// </summary>
        private TimeSpan timeout;
        /// <summary>
        /// The period
        /// </summary>
        private TimeSpan period;
        /// <summary>
        /// The started
        /// </summary>
        private DateTime started;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TimeoutMonitorItem"/> class.
        /// </summary>
        public TimeoutMonitorItem()
        {
            // Period is set before any timer exists, so the setter only stores it.
            this.Period = TimeSpan.FromSeconds(1);
            this.Timeout = TimeSpan.FromSeconds(1);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the timeout.
        /// </summary>
        /// <value>The timeout.</value>
        public TimeSpan Timeout
        {
            get { return this.timeout; }
            set
            {
                if (this.timeout != value)
                {
                    this.timeout = value;
                    OnPropertyChanged("Timeout");
                }
            }
        }

        /// <summary>
        /// Gets or sets the period.
        /// </summary>
        /// <value>The period.</value>
        public TimeSpan Period
        {
            get { return this.period; }
			set 
			{
				if (this.period != value)
				{
					this.period = value;
					// A running timer is restarted with an immediate tick at the new period.
					if (this.timer != null && this.Status == MonitorStatus.Running)
						this.timer.Change(TimeSpan.Zero, this.period);
					OnPropertyChanged("Period");
				}
			}
        }
        #endregion

		#region Start, Stop

        /// <summary>
        /// Starts the specified timeout.
        /// </summary>
        /// <param name="timeout">The timeout.</param>
        public void Start(TimeSpan timeout)
        {
            // Starting a running item disposes the old timer first, so only one timer ticks at a
            // time.
            this.OnStatusChanged(MonitorStatus.Starting);
            if (this.timer != null)
            {
                this.timer.Dispose();
                this.timer = null;
            }
            this.Timeout = timeout;
            // The clock starts before the timer is created, because the first tick fires
            // immediately with due time zero.
            this.started = DateTime.Now;
            // Ticks run on thread-pool threads, so status and progress events are raised off the
            // UI thread.
            this.timer = new Timer(Tick, null, TimeSpan.Zero, this.period);
            this.OnStarted();
        }

        /// <summary>
        /// Stops this instance.
        /// </summary>
		public void Stop()
		{
			this.OnStatusChanged(MonitorStatus.Stopping);
            if (this.timer != null)
            {
                this.timer.Dispose();
                this.timer = null;
            }
            this.OnStatusChanged(MonitorStatus.Ready);
		}
        #endregion

        #region Methods

        /// <summary>
        /// Ticks the specified state.
        /// </summary>
        /// <param name="state">The state.</param>
        protected void Tick(Object state)
        {
            DateTime now = DateTime.Now;
            // Every tick reports Running, including the tick that completes.
            this.OnStatusChanged(MonitorStatus.Running);
            // Completion comes only after the timeout has fully passed, so with a one-second
            // timeout and period it takes about two ticks.
            if (this.started.Add(this.timeout) < now)
            {
                // Stop, or a tick that completed first, may have released the timer already; then
                // there is nothing left to complete.
                Timer current = Interlocked.Exchange(ref this.timer, null);
                if (current == null)
                    return;
                current.Dispose();
                // Progress is forced to exactly 1 before Completed, since the measured ratio can
                // exceed 1.
                this.OnProgressChanged(1);
                this.OnCompleted();
            }
            else
            {
                // Elapsed 500 ms of a 2000 ms timeout gives 0.25; a zero timeout completes on the
                // first tick without dividing.
                double elapsed = now.Subtract(this.started).TotalMilliseconds;
                double progress = elapsed / this.timeout.TotalMilliseconds;
                // The status stays Running after completion; only Stop returns it to Ready.
                this.OnProgressChanged(progress);
            }
        }
        #endregion
    }
}
