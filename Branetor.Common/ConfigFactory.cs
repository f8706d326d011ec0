namespace Branetor.Common
{
    /// <summary>
    /// Creates the config source that a <see cref="ConfigSource"/> names.
    /// </summary>
    public static class ConfigFactory
    {
        /// <summary>
        /// Creates a new config source of the given kind; a value that names no source gives null.
        /// </summary>
        /// <param name="source">The config source.</param>
        /// <returns>IConfigSource.</returns>
        public static IConfigSource Create(ConfigSource source)
        {
            switch (source)
            {
                case ConfigSource.AppConfig:
                    return new ProgramConfig();
                case ConfigSource.Registry:
                    return new RegistryConfig();
                case ConfigSource.Xml:
                    return new XmlConfig();
                default:
                    return null;
            }
        }
    }
}
