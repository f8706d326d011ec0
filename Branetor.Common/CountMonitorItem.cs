namespace Branetor.Common
{
    #region Using Directives
    #endregion

    /// <summary>
    /// Class CountMonitorItem.
    /// </summary>
    public class CountMonitorItem : MonitorItemBase
    {
        private int current;
        /// <summary>
        /// Gets or sets the current.
        /// </summary>
        /// <value>The current.</value>
        public int Current 
        {
            get { return this.current; }
            set
            {
                if (this.current != value)
                {
                    this.current = value;
                    // Total must be set first: with Total 0, integer Current over zero in double
                    // gives Infinity or NaN, while 3 of 4 gives 0.75.
                    this.OnProgressChanged((double)this.current / this.total);
                    // Progress notifications come before the Current notification.
                    OnPropertyChanged("Current");
                }
            }
        }

        private int total;
        /// <summary>
        /// Gets or sets the total.
        /// </summary>
        /// <value>The total.</value>
        public int Total
        {
            get { return this.total; }
            set 
            {
                if (this.total != value)
                {
                    // Changing Total does not recompute progress until Current changes.
                    this.total = value;
                    OnPropertyChanged("Total");
                }
            }
        }

        /// <summary>
        /// Sets the status.
        /// </summary>
        /// <param name="status">The status.</param>
        public void SetStatus(MonitorStatus status)
        {
            // Raises StatusChanged even when the status is already this value.
            this.OnStatusChanged(status);
        }
    }
}
