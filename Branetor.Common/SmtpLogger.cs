/*
 * Buffers timestamped lines in memory without sending them. On each exception it mails the
 * buffered text followed by one XML Exception element, using the exception message as the subject.
 * The buffer is cleared only after the send call returns. If building the XML or sending throws,
 * the error is swallowed and the lines stay buffered for the next exception's mail.
 */
namespace Branetor.Common {
    using System;
    using System.Text;
    using System.Xml;
    using Branetor.Common;

    /// <summary>
    /// Lines collect in memory and each exception is turned into an XML element; each exception is
    /// mailed with the lines written since the last mail.
    /// </summary>
    public class SmtpLogger : ILogger {

        private StringBuilder builder = new StringBuilder();
        private string from;
        private string to;

        public SmtpLogger(string from, string to) {
            this.from = from;
            this.to = to;
        }

        public void WriteLine(string message) {
            // Example: "ok" logged at 9:05:03 buffers "[09:05:03] ok" plus a newline, and nothing
            // is sent until Log runs.
            string line = String.Format("[{0}] {1}", DateTime.Now.ToString("HH:mm:ss"), message);
            builder.AppendLine(line);
        }

        public void Log(Exception ex) {
            try {
                DateTime dt = DateTime.Now;
                XmlDocument doc = new XmlDocument();
                XmlElement eException = doc.CreateElement("Exception");
                XmlElement eTime = doc.CreateElement("Time");
                // The time has millisecond precision and is written in sortable year-month-day
                // order.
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
                // The Exception element becomes the document root, and no declaration node is
                // added, so OuterXml is only the element itself.
                doc.AppendChild(eException);
                // The mail body is the buffered lines with the XML appended directly after them.
                Utils.SendEmail(builder.ToString() + doc.OuterXml, from, to, ex.Message, null);
                // This line is reached only when the send returns without throwing; otherwise the
                // buffered lines survive.
                builder.Length = 0;
            } catch {
            }
        }

    }

}
