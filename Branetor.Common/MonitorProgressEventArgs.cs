#region Using Directives
using System;
#endregion

namespace Branetor.Common
{
    /// <summary>
    /// Class MonitorProgressEventArgs.
    /// </summary>
	public class MonitorProgressEventArgs : EventArgs
	{
        /// <summary>
        /// Gets the item.
        /// </summary>
        /// <value>The item.</value>
		public IMonitorItem Item { get; internal set; }
        /// <summary>
        /// Gets the percent completed.
        /// </summary>
        /// <value>The percent completed.</value>
        public double PercentCompleted { get; internal set; }
    }
}
