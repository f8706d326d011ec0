namespace Branetor.Common
{
    #region Using Directives
    using System.Collections.Generic;
    #endregion

    /// <summary>
    /// Class Monitor.
    /// </summary>
    public class Monitor
    {
        /// <summary>
        /// Gets or sets the items.
        /// </summary>
        /// <value>The items.</value>
        public List<IMonitorItem> Items { get; set; }
    }
}
