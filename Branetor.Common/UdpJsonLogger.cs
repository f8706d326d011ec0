/*
 * Turns each line or exception into a JsonLog and sends it as one UTF-8 JSON datagram over a
 * connected UdpClient. Every entry carries the shared Logger.Source, the managed thread id, the
 * application base directory and the user name. Exceptions add their level, type, stack trace and
 * first inner exception. WriteLine applies no level check itself, while exceptions are filtered
 * against the global Logger.LogLevel.
 */
namespace Branetor.Common {
    using System;
    using System.Text;
    using System.Runtime.Serialization.Json;
    using Branetor.Common;
    using System.IO;
    using System.Net.Sockets;
    using System.Threading;

    public class UdpJsonLogger : ILogger {

        private UdpClient client;

        public UdpJsonLogger(string host, int port) {
            Connect(host, port);
        }

        /// <summary>
        /// If creating or connecting the client throws, the error is dropped. The client may then
        /// be null, so nothing is sent, or it may be an unconnected client whose sends fail inside
        /// Send's catch.
        /// </summary>
        public void Connect(string host, int port) {
            try {
                this.client = new UdpClient();
                // For UDP, Connect only resolves the host and fixes the default destination. No
                // packet is exchanged, so a missing listener goes unnoticed.
                this.client.Connect(host, port);
            } catch {
            }
        }

        public void Close() {
            if (client != null) {
                client.Close();
            }
        }

        /// <summary>
        /// Serializes to a memory stream, then decodes the bytes to a string that the string
        /// overload re-encodes. Any exception here or in that overload is swallowed.
        /// </summary>
        public void Send(JsonLog log) {
            try {
                using (MemoryStream stream = new MemoryStream()) {
                    DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(JsonLog));
                    serializer.WriteObject(stream, log);
                    string json = System.Text.Encoding.UTF8.GetString(stream.ToArray());
                    Send(json);
                }
            } catch {
            }
        }

        /// <summary>
        /// Each entry travels as a single datagram. An entry larger than the maximum UDP payload
        /// fails in client.Send and is dropped by the caller's catch.
        /// </summary>
        protected void Send(string json) {
            if (client != null) {
                byte[] packet = System.Text.Encoding.UTF8.GetBytes(json);
                client.Send(packet, packet.Length);
            }
        }

        public void WriteLine(string message) {
            JsonLog log = new JsonLog();
            log.Timestamp = DateTime.Now;
            log.Source = Logger.Source;
            log.Message = message;
            // A null level is omitted from the JSON, so plain lines carry no level field.
            log.Level = null;
            log.Thread = Thread.CurrentThread.ManagedThreadId.ToString();
            log.Application = AppDomain.CurrentDomain.BaseDirectory;
            log.User = Environment.UserName;
            Send(log);
        }

        public void Log(Exception ex) {
            Log(ex, LogLevels.Normal);
        }

        public void Log(Exception ex, LogLevels level) {
            // Example: with Logger.LogLevel at 3, a Detailed (5) entry is dropped, while Crash (1)
            // and Normal (3) entries are sent.
            if (ex != null && (int) level <= Logger.LogLevel) {
                JsonLog log = new JsonLog();
                log.Timestamp = DateTime.Now;
                log.Source = Logger.Source;
                log.Message = ex.Message;
                // The level goes out as its number, e.g. "3" for Normal.
                log.Level = ((int) level).ToString();
                log.ExceptionType = ex.GetType().ToString();
                log.StackTrace = ex.StackTrace;
                if (ex.InnerException != null) {
                    log.InnerExceptionType = ex.InnerException.GetType().ToString();
                    log.InnerException = ex.InnerException.Message;
                    log.InnerStackTrace = ex.InnerException.StackTrace;
                }
                log.Thread = Thread.CurrentThread.ManagedThreadId.ToString();
                log.Application = AppDomain.CurrentDomain.BaseDirectory;
                log.User = Environment.UserName;
                Send(log);
            }
        }

    }

}
