/*
 * Keeps configuration in one XML document held in a static field, so every instance shares it.
 * Import must succeed before Get is used, and changes made by Set and Clear stay in memory until
 * Export saves them. Keys split into a region path and an entry name, so "Window\Width" matches
 * <Region Path="Window"><Entry Key="Width" Value="800"/></Region> and yields "800".
 */
using System.IO;
using System.Xml;

namespace Branetor.Common
{
    internal class XmlConfig : IConfigSource
    {
        /// <summary>
        /// The descendant axes let Region and Entry sit at any depth below Configuration; the first
        /// match wins.
        /// </summary>
        private const string CONFIG_ENTRY_XPATH = "//Configuration//Region[@Path='{0}']//Entry[@Key='{1}']";
        private const string CONFIG_REGION_XPATH = "//Configuration//Region[@Path='{0}']";
        private static XmlDocument xmlCache;

        #region IConfigSource Members

        public bool Get(string key, out string value)
        {
            value = null;
            bool ok = false;

            string path = Path.GetDirectoryName(key);
            string name = Path.GetFileName(key);

            string xpath = string.Format(CONFIG_ENTRY_XPATH, path, name);
            XmlNode node = xmlCache.SelectSingleNode(xpath);

            if (node != null)
            {
                // An entry without a Value attribute still counts as found, with value null.
                value = node.Attributes["Value"] != null ? node.Attributes["Value"].Value : null;
                ok = true;
            }

            return ok;
        }

        public bool Set(string key, string value)
        {
            bool ok = false;

            string path = Path.GetDirectoryName(key);
            string name = Path.GetFileName(key);

            // Without an imported document, Set stores nothing and returns false.
            if (xmlCache != null)
            {
                string xpath = string.Format(CONFIG_ENTRY_XPATH, path, name);
                XmlNode node = xmlCache.SelectSingleNode(xpath);

                if (node != null)
                {
                    if (node.Attributes["Value"] != null)
                    {
                        node.Attributes["Value"].Value = value;
                    }
                    else
                    {
                        XmlAttribute vattrib = xmlCache.CreateAttribute("Value");
                        vattrib.Value = value;
                        node.Attributes.Append(vattrib);
                    }
                }
                else
                {
                    // With no entry yet, the region for this path is reused, or a new one is
                    // created under the root element; a new Entry carrying the key and value is
                    // then appended to it.
                    xpath = string.Format(CONFIG_REGION_XPATH, path);
                    node = xmlCache.SelectSingleNode(xpath);

                    if (node == null)
                    {
                        node = xmlCache.CreateElement("Region");

                        XmlAttribute pattrib = xmlCache.CreateAttribute("Path");
                        pattrib.Value = path;
                        node.Attributes.Append(pattrib);

                        xmlCache.DocumentElement.AppendChild(node);
                    }

                    XmlElement elem = xmlCache.CreateElement("Entry");
                    elem.SetAttribute("Key", name);
                    elem.SetAttribute("Value", value);

                    node.AppendChild(elem);
                }
                ok = true;
            }

            return ok;
        }

        public void Clear(string key)
        {
            XmlNode node = FindEntry(key);

            if (node != null)
            {
                // Only the Entry is removed; its Region stays even when left empty.
                node.ParentNode.RemoveChild(node);
            }
        }

        public bool Exists(string key)
        {
            return FindEntry(key) != null;
        }

        /// <summary>
        /// Finds the entry as Get does; null while no document has been imported.
        /// </summary>
        private XmlNode FindEntry(string key)
        {
            if (xmlCache == null)
                return null;

            string xpath = string.Format(CONFIG_ENTRY_XPATH, Path.GetDirectoryName(key), Path.GetFileName(key));
            return xmlCache.SelectSingleNode(xpath);
        }

        public bool Import(string path)
        {
            bool ok = false;

            XmlDocument document = new XmlDocument();
            // A null resolver stops the loader from fetching external DTDs or entities.
            document.XmlResolver = null;
            // Load throws on a missing file or malformed XML; those exceptions reach the caller.
            document.Load(path);

            // A document with any other root is rejected and the previously imported one is kept.
            if (document.DocumentElement.LocalName == "Configuration")
            {
                xmlCache = document;
                ok = true;
            }

            return ok;
        }

        public bool Export(string path)
        {
            bool ok = false;

            if(xmlCache != null)
            {
                // Save overwrites any existing file at path.
                xmlCache.Save(path);
                ok = true;
            }

            return ok;
        }

        #endregion
    }
}
