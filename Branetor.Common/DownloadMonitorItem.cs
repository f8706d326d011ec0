namespace Branetor.Common
{
    #region Using Directives
    #endregion

    /// <summary>
    /// Class DownloadMonitorItem.
    /// </summary>
    public class DownloadMonitorItem : MonitorItemBase
    {
    }
}
