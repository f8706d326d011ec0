#region Using Directives
using System;
using Branetor.Common;
#endregion

namespace Branetor.Common
{
    /// <summary>
    /// Class MonitorItemBase.
    /// </summary>
    public abstract class MonitorItemBase : ModelBase, IMonitorItem
    {
		#region Private Members

        /// <summary>
        /// The status
        /// </summary>
		private MonitorStatus status;
        /// <summary>
        /// The percent completed
        /// </summary>
		private double percentCompleted;

		#endregion

		#region Properties

		/// <summary>
		/// Gets the MonitorStatus.
		/// </summary>
		public MonitorStatus Status { get { return this.status; } }

        /// <summary>
        /// Gets the percent completed.
        /// </summary>
        /// <value>The percent completed.</value>
        public double PercentCompleted { get { return this.percentCompleted; } }
		#endregion

		#region Events

        /// <summary>
        /// Occurs when [started].
        /// </summary>
        public event EventHandler Started;
        /// <summary>
        /// Called when [started].
        /// </summary>
        protected virtual void OnStarted()
        {
            // Raised synchronously on whatever thread called, which for the timer-driven item is a
            // thread-pool thread.
            if (this.Started != null)
                this.Started(this, new EventArgs());
        }

        /// <summary>
        /// Occurs when [completed].
        /// </summary>
        public event EventHandler Completed;
        /// <summary>
        /// Called when [completed].
        /// </summary>
        protected virtual void OnCompleted()
        {
            if (this.Completed != null)
                this.Completed(this, new EventArgs());
        }

        /// <summary>
        /// Occurs when [status changed].
        /// </summary>
        public event EventHandler<MonitorStatusEventArgs> StatusChanged;
        /// <summary>
        /// Called when [status changed].
        /// </summary>
        /// <param name="newStatus">The new status.</param>
        protected virtual void OnStatusChanged(MonitorStatus newStatus)
		{
            // The field is updated before any notification, so handlers read the new Status.
            MonitorStatus oldStatus = this.status;
            this.status = newStatus;

            // The property notification fires only on a real change.
            if (oldStatus != newStatus)
            {
                this.OnPropertyChanged("Status");
            }

			// StatusChanged fires even when the status is unchanged, so timer ticks repeat Running
			// events.
			if (this.StatusChanged != null)
				this.StatusChanged(this, new MonitorStatusEventArgs(oldStatus, newStatus));
		}

        /// <summary>
        /// Occurs when [progress changed].
        /// </summary>
        public event EventHandler<MonitorProgressEventArgs> ProgressChanged;
		protected virtual void OnProgressChanged(double progress)
		{
            // Progress is a fraction from 0 to 1, not a percent despite the name.
            this.percentCompleted = progress;
            // No equality check, so every call notifies even if progress is unchanged.
            OnPropertyChanged("PercentCompleted");

			if (this.ProgressChanged != null)
			{
				this.ProgressChanged(this, new MonitorProgressEventArgs()
				{
					PercentCompleted = progress,
					Item = this
				});
			}
		}
		#endregion
    }
}
