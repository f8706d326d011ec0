namespace Branetor.Common
{
    #region Using Directives
    using System;
    #endregion

    /// <summary>
    /// Class MonitorStatusEventArgs.
    /// </summary>
    public class MonitorStatusEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the old status.
        /// </summary>
        /// <value>The old status.</value>
        public MonitorStatus OldStatus { get; protected set; }
        /// <summary>
        /// Gets the new status.
        /// </summary>
        /// <value>The new status.</value>
        public MonitorStatus NewStatus { get; protected set; }
       
        /// <summary>
        /// Initializes a new instance of the <see cref="MonitorStatusEventArgs"/> class.
        /// </summary>
        /// <param name="oldStatus">The old status.</param>
        /// <param name="newStatus">The new status.</param>
        public MonitorStatusEventArgs(MonitorStatus oldStatus, MonitorStatus newStatus)
        {
            this.OldStatus = oldStatus;
            this.NewStatus = newStatus;
        }
    }
}
