namespace Branetor.Common
{
    /// <summary>
    /// Config source.
    /// </summary>
    public enum ConfigSource
    {
        /// <summary>
        /// Values start at 1, so the default value 0 names no source.
        /// </summary>
        AppConfig = 1,
        Registry = 2,
        Xml = 3
    }
}
