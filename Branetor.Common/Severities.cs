/*
 * Five severity levels numbered 1 to 5; the default value 0 names none.
 */
namespace Branetor.Common
{
    /// <summary>
    /// Severity
    /// </summary>
    public enum Severities
    {
        Urgent = 1,
        High = 2,
        Normal = 3,
        Low = 4,
        Info = 5
    }
}
