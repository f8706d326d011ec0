namespace Branetor.Common
{
    /// <summary>
    /// Backup procedure status.
    /// </summary>
    public enum MonitorStatus
    {
        /// <summary>
        /// Ready is 0, so it is the default value of MonitorStatus.
        /// </summary>
        Ready = 0,
        Starting = 1,
        Stopping = 2,
        Running = 3
    }
}
