/*
 * Reads configuration from the application's appSettings section using the whole key; writing,
 * clearing, import and export leave it unchanged.
 */
using System.Configuration;
using System.IO;

namespace Branetor.Common
{
    internal class ProgramConfig : IConfigSource
    {
        #region IConfigSource Members

        public bool Get(string key, out string value)
        {
            string path = Path.GetDirectoryName(key);
            string name = Path.GetFileName(key);

            // The full key is looked up as-is, and Get reports true even when the key is absent,
            // leaving value null; use Exists to tell these cases apart.
            value = ConfigurationManager.AppSettings[key];

            return true;
        }

        public bool Set(string key, string value)
        {
            return false;
        }

        public void Clear(string key)
        {

        }

        public bool Exists(string key)
        {
            string path = Path.GetDirectoryName(key);
            string name = Path.GetFileName(key);

            return ConfigurationManager.AppSettings[key] != null;
        }

        public bool Import(string path)
        {
            return false;
        }

        public bool Export(string path)
        {
            return false;
        }

        #endregion
    }
}
