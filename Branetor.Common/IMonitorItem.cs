using System;

namespace Branetor.Common
{
    /// <summary>
    /// Monitor item interface.
    /// </summary>
    public interface IMonitorItem
    {
        /// <summary>
        /// Backup procedure started event.
        /// </summary>
        event EventHandler Started;

        /// <summary>
        /// Backup procedure status changed
        /// </summary>
        event EventHandler<MonitorStatusEventArgs> StatusChanged;

        /// <summary>
        /// Backup procedure progress changed
        /// </summary>
        event EventHandler<MonitorProgressEventArgs> ProgressChanged;

        /// <summary>
        /// Backup procedure ended.
        /// </summary>
        event EventHandler Completed;
        
        /// <summary>
        /// Backup procedure status
        /// </summary>
        MonitorStatus Status
        {
            // The interface declares only a getter, so callers cannot change status through it.
            get;
        }

        /// <summary>
        /// Backup procedure progress in percent
        /// </summary>
        double PercentCompleted
        {
            // The type is double, so fractional percentages are allowed. The interface enforces no
            // range.
            get;
        }
    }
}
