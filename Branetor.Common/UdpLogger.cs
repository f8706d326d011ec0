/*
 * Sends each line or exception as a plain-text UTF-8 datagram whose prefix, {INFO}, {WARN} or
 * {ERROR}, tags its kind. Each instance keeps its own connected UdpClient and announces the host
 * and port with a {WARN} message on connect. Exceptions send only their message and are filtered
 * against the global Logger.LogLevel. Send failures are swallowed.
 */
namespace Branetor.Common {
    using System;
    using System.Text;
    using System.Net.Sockets;
    using Branetor.Common;

    public class UdpLogger : ILogger {

        private System.Net.Sockets.UdpClient client;

        public UdpLogger(string host, int port) {
            Connect(host, port);
        }

        public void Connect(string host, int port) {
            try {
                this.client = new System.Net.Sockets.UdpClient();
                this.client.Connect(host, port);
                // UDP Connect sends nothing, so this datagram is the first packet the receiver
                // gets from the instance.
                this.Send("{WARN}" + "Logger successfully connected to UDP " + host + ":" + port);
            } catch {
            }
        }

        public void Close() {
            if (client != null) {
                client.Close();
            }
        }

        public void Send(string message) {
            if (client != null) {
                try {
                    byte[] packet = System.Text.Encoding.UTF8.GetBytes(message);
                    client.Send(packet, packet.Length);
                } catch {
                }
            }
        }

        public void WriteLine(string message) {
            Send("{INFO}" + message);
        }

        public void WriteLine(string severity, string message) {
            // Example: severity "disk" with message "low" sends "{WARN}[disk] low".
            Send("{WARN}" + String.Format("[{0}] {1}", severity, message));
        }

        public void Log(Exception ex) {
            Log(ex, LogLevels.Normal);
        }

        public void Log(Exception ex, LogLevels level) {
            // The level only gates sending; it is not part of the datagram text.
            if (ex != null && (int)level <= Logger.LogLevel) {
                Send("{ERROR}" + ex.Message);
            }
        }

    }

}
