/*
 * Checks SilverlightPolicyServer on port 943: it answers the exact policy request with its
 * built-in policy or one loaded from a file, sends nothing for any other request, and stops
 * accepting connections once closed.
 */
namespace Branetor.Common.Tests
{
    using System;
    using System.IO;
    using System.Net.Sockets;
    using System.Text;
    using Xunit;

    public class PolicyServerTests
    {
        private static string Ask(string request)
        {
            // Shutting down the send side after writing makes the server's receive end even when
            // the request is shorter than the one it waits for.
            using (TcpClient client = new TcpClient("127.0.0.1", 943))
            {
                NetworkStream stream = client.GetStream();
                byte[] bytes = Encoding.UTF8.GetBytes(request);
                stream.Write(bytes, 0, bytes.Length);
                client.Client.Shutdown(SocketShutdown.Send);
                // The server closes the socket after answering, which ends the read.
                return new StreamReader(stream, Encoding.UTF8).ReadToEnd();
            }
        }

        [Fact]
        public void AnswersPolicyRequestsOnly()
        {
            SilverlightPolicyServer server = new SilverlightPolicyServer();
            server.Open();
            try
            {
                string policy = Ask("<policy-file-request/>");
                Assert.StartsWith("<?xml version=\"1.0\" encoding=\"utf-8\" ?>\r\n<access-policy>", policy);
                Assert.Contains("<socket-resource port=\"4502-4532\" protocol=\"tcp\" />", policy);
                Assert.EndsWith("</access-policy>", policy);

                string file = Path.GetTempFileName();
                File.WriteAllText(file, "<access-policy>custom</access-policy>");
                // Load replaces the served policy with the file's text.
                server.Load(file);
                Assert.Equal("<access-policy>custom</access-policy>", Ask("<policy-file-request/>"));
                // "<other/>" is not the exact request, so the connection closes with nothing sent.
                Assert.Equal("", Ask("<other/>"));
                File.Delete(file);
            }
            finally
            {
                server.Close();
            }
            // After Close nothing listens on 943, so connecting throws.
            Assert.Throws<SocketException>(() => Ask("<policy-file-request/>"));
        }
    }
}
