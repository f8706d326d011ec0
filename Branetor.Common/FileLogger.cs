namespace Branetor.Common {
    using System;
    using System.IO;
    using System.Text;
    using System.Xml;
    using Branetor.Common;

    /// <summary>
    /// Lines collect in memory and each exception is turned into an XML element; both are appended
    /// to the file as they are logged.
    /// </summary>
    public class FileLogger : ILogger {

        private StringBuilder builder = new StringBuilder();
        private string path;

        public FileLogger(string path) {
            this.path = path;
        }

        public void WriteLine(string message) {
            string line = String.Format("[{0}] {1}", DateTime.Now.ToString("HH:mm:ss"), message);
            builder.AppendLine(line);
            Flush();
        }

        public void Log(Exception ex) {
            // Any failure while building the XML, including a null exception, is swallowed.
            try {
                DateTime dt = DateTime.Now;
                XmlDocument doc = new XmlDocument();
                XmlElement eException = doc.CreateElement("Exception");
                XmlElement eTime = doc.CreateElement("Time");
                // Milliseconds and a sortable date form, for example "2024-01-31 14:05:09.123".
                eTime.InnerText = dt.ToString("yyyy-MM-dd HH:mm:ss.fff");
                eException.AppendChild(eTime);
                XmlElement eMessage = doc.CreateElement("Message");
                eMessage.InnerText = ex.Message;
                eException.AppendChild(eMessage);
                XmlElement eSource = doc.CreateElement("Source");
                eSource.InnerText = ex.Source;
                eException.AppendChild(eSource);
                XmlElement eStackTrace = doc.CreateElement("StackTrace");
                eStackTrace.InnerText = ex.StackTrace;
                eException.AppendChild(eStackTrace);
                doc.AppendChild(eException);
                builder.AppendLine(doc.OuterXml);
                Flush();
            } catch {
            }
        }

        private void Flush() {
            // What fails to reach the file stays in the builder for the next write.
            File.AppendAllText(path, builder.ToString());
            builder.Length = 0;
        }

    }

}
