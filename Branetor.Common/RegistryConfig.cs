/*
 * Stores configuration as registry string values, by default under the current user's hive. Each
 * key is split into a subkey path, which is appended to RegistryRootPath, and a value name. For
 * example, "Window\Width" reads value Width in subkey <root>Window. Every operation opens, uses
 * and closes its own subkey handle.
 */
using System.IO;
using Microsoft.Win32;

namespace Branetor.Common
{
    internal class RegistryConfig : IConfigSource
    {
        private const string CONFIG_DEFAULT_REGISTRY_PATH = "Software\\Branetor\\unknown\\";

        private string registryRootPath = CONFIG_DEFAULT_REGISTRY_PATH;
        private RegistryKey registryKey = Registry.CurrentUser;

        public string RegistryRootPath
        {
            get
            {
                return registryRootPath;
            }
            set
            {
                // Null or empty input is ignored and the old root is kept. A trailing backslash is
                // appended so that concatenating the subkey path yields a valid key; for example,
                // "Software\App" becomes "Software\App\".
                if (!string.IsNullOrEmpty(value))
                {
                    if (!value.EndsWith("\\"))
                        value += "\\";

                    registryRootPath = value;
                }
            }
        }

        public RegistryKey DefaultRegistryKey
        {
            get
            {
                return registryKey;
            }
            set
            {
                registryKey = value;
            }
        }

        #region IConfigSource Members

        public bool Get(string key, out string value)
        {
            bool ok = false;

            string path = Path.GetDirectoryName(key);
            string name = Path.GetFileName(key);
            
            value = null;
            RegistryKey regkey = DefaultRegistryKey.OpenSubKey(RegistryRootPath + path);

            if (regkey != null)
            {
                // A value stored in a non-string type, such as a DWORD, makes this cast throw.
                value = (string) regkey.GetValue(name);
                regkey.Close();

                // True means the subkey exists, even when the value is missing and value stays
                // null.
                ok = true;
            }

            return ok;
        }

        public bool Set(string key, string value)
        {
            bool ok = false;

            string path = Path.GetDirectoryName(key);
            string name = Path.GetFileName(key);

            // CreateSubKey creates any missing subkeys along the path, so Set also works on a
            // fresh root.
            RegistryKey regkey = DefaultRegistryKey.CreateSubKey(RegistryRootPath + path);

            if (regkey != null)
            {
                regkey.SetValue(name, value);
                regkey.Close();
            
                ok = true;
            }

            return ok;
        }

        public void Clear(string key)
        {
            string path = Path.GetDirectoryName(key);
            string name = Path.GetFileName(key);

            try
            {
                // Opened writable because DeleteValue needs write access; the value check avoids
                // the exception DeleteValue throws for a missing name, and other failures are
                // swallowed.
                RegistryKey regkey = DefaultRegistryKey.OpenSubKey(RegistryRootPath + path, true);

                if ((regkey != null) && (regkey.GetValue(name) != null))
                {
                    regkey.DeleteValue(name);
                    regkey.Close();

                }
                else if (regkey != null)
                    regkey.Close();
            }
            catch { }
        }

        public bool Exists(string key)
        {
            bool ok = false;

            string path = Path.GetDirectoryName(key);
            string name = Path.GetFileName(key);

            RegistryKey regkey = DefaultRegistryKey.OpenSubKey(RegistryRootPath + path);

            if (regkey != null)
            {
                ok = (string) regkey.GetValue(name) != null;
                regkey.Close();
            }

            return ok;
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
