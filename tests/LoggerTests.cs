/*
 * Checks Logger's static dispatch to its handler list and its level filter, and the ConsoleLogger,
 * FileLogger, UdpLogger, UdpJsonLogger and SmtpLogger handlers against local sinks: a redirected
 * console, a temp file, a loopback UDP listener and a small in-process SMTP server. Each test
 * swaps Logger's shared state, and Dispose puts back the handlers and console captured when the
 * test instance was built and resets the level to Normal.
 */
namespace Branetor.Common.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;
    using System.Runtime.Serialization.Json;
    using System.Text;
    using System.Threading.Tasks;
    using Xunit;

    /// <summary>
    /// Logger's handlers, its level and the console are shared, so these tests run one at a time.
    /// </summary>
    [Collection("Logger")]
    public class LoggerTests : IDisposable
    {
        /// <summary>
        /// Collects every call, marking exceptions with a leading "!" so they can be told from
        /// lines.
        /// </summary>
        private class RecordingLogger : ILogger
        {
            public List<string> Entries = new List<string>();
            public void WriteLine(string message) { Entries.Add(message); }
            public void Log(Exception ex) { Entries.Add("!" + ex.Message); }
        }

        /// <summary>
        /// Captured per test, since xUnit builds a new instance for each test and disposes it
        /// afterwards.
        /// </summary>
        private readonly List<ILogger> handlers = Logger.Handlers;
        private readonly TextWriter console = Console.Out;

        public void Dispose()
        {
            Logger.Handlers = handlers;
            Logger.LogLevel = (int)LogLevels.Normal;
            Console.SetOut(console);
        }

        [Fact]
        public void LoggerFormatsAndFiltersByLevel()
        {
            RecordingLogger recorder = new RecordingLogger();
            GroupLogger group = new GroupLogger();
            RecordingLogger other = new RecordingLogger();
            group.Handlers.Add(recorder);
            group.Handlers.Add(other);
            // GroupLogger passes each call to both its handlers, so both recorders must end with
            // the same entries.
            Logger.Handlers = new List<ILogger>() { group };

            // At the starting Normal level, lines and Normal exceptions pass and Detailed ones are
            // dropped.
            Logger.WriteLine("{0} + {1}", 1, 2);
            Logger.Log(new Exception("normal"));
            Logger.Log(new Exception("detailed"), LogLevels.Detailed);
            // The level is clamped: 0 is raised to Crash and 9 lowered to Detailed; at Crash,
            // lines and Normal exceptions are dropped and only Crash ones pass.
            Logger.LogLevel = 0;
            Assert.Equal((int)LogLevels.Crash, Logger.LogLevel);
            Logger.WriteLine("dropped");
            Logger.Log(new Exception("dropped"));
            Logger.Log(new Exception("crash"), LogLevels.Crash);
            Logger.LogLevel = 9;
            Assert.Equal((int)LogLevels.Detailed, Logger.LogLevel);
            Logger.Log(new Exception("detailed"), LogLevels.Detailed);

            // In order: the formatted line, the normal and crash exceptions, then the detailed one
            // once the level allowed it.
            Assert.Equal(new[] { "1 + 2", "!normal", "!crash", "!detailed" }, recorder.Entries);
            Assert.Equal(recorder.Entries, other.Entries);
        }

        [Fact]
        public void ConsoleLoggerAndStopwatchWriteToConsole()
        {
            StringWriter output = new StringWriter();
            // Console.Out is redirected so the output can be read back; Dispose restores it.
            Console.SetOut(output);
            ConsoleLogger logger = new ConsoleLogger();
            logger.WriteLine("hello");
            logger.WriteLine("WARN", "careful");
            logger.Log(new Exception("boom"));
            new Stopwatch().WriteLine("loaded");

            // Each call gives one line: ConsoleLogger puts a bracketed time first, a tag in its
            // own brackets after it, and an exception as its message.
            string[] lines = output.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Matches(@"^\[\d\d:\d\d:\d\d\] hello$", lines[0]);
            Assert.Matches(@"^\[\d\d:\d\d:\d\d\] \[WARN\] careful$", lines[1]);
            Assert.Matches(@"^\[\d\d:\d\d:\d\d\] boom$", lines[2]);
            // The fresh Stopwatch has run for no time, so its line begins with 00:00:00.
            Assert.Equal("00:00:00: loaded", lines[3]);
        }

        [Fact]
        public void FileLoggerAppendsLinesAndExceptions()
        {
            // GetTempFileName makes an empty file, so the three lines read back are only what
            // FileLogger wrote.
            string file = Path.GetTempFileName();
            Logger.Handlers = new List<ILogger>() { new FileLogger(file) };
            Logger.WriteLine("first");
            Logger.WriteLine("second");
            Logger.Log(new InvalidOperationException("broken"));

            string[] lines = File.ReadAllLines(file);
            File.Delete(file);
            Assert.Equal(3, lines.Length);
            Assert.EndsWith("] first", lines[0]);
            Assert.EndsWith("] second", lines[1]);
            // An exception is written as one line of XML that begins with Exception and Time
            // elements.
            Assert.StartsWith("<Exception><Time>", lines[2]);
            Assert.Contains("<Message>broken</Message>", lines[2]);
        }

        [Fact]
        public void UdpLoggersSendDatagrams()
        {
            // Port 0 lets the OS pick a free port; the receive timeout makes a missing datagram
            // fail the test instead of hanging it.
            using (UdpClient listener = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                listener.Client.ReceiveTimeout = 5000;
                int port = ((IPEndPoint)listener.Client.LocalEndPoint).Port;
                IPEndPoint from = null;
                Func<string> receive = () => Encoding.UTF8.GetString(listener.Receive(ref from));

                UdpLogger udp = new UdpLogger("127.0.0.1", port);
                // UdpLogger sends a WARN datagram when built; lines are then tagged INFO and
                // exceptions ERROR.
                Assert.Equal("{WARN}Logger successfully connected to UDP 127.0.0.1:" + port, receive());
                udp.WriteLine("line");
                // A Detailed exception is expected to send nothing, so the next datagram is the
                // failed one.
                udp.Log(new Exception("skipped"), LogLevels.Detailed);
                udp.Log(new Exception("failed"));
                Assert.Equal("{INFO}line", receive());
                Assert.Equal("{ERROR}failed", receive());
                Logger.Handlers = new List<ILogger>() { udp };
                Logger.LogLevel = (int)LogLevels.Crash;
                // Through Logger at level Crash, a Crash exception still reaches the UDP handler.
                Logger.Log(new Exception("crashed"), LogLevels.Crash);
                Assert.Equal("{ERROR}crashed", receive());
                Logger.LogLevel = (int)LogLevels.Normal;
                udp.Close();

                UdpJsonLogger json = new UdpJsonLogger("127.0.0.1", port);
                // An exception with an inner one, so both type names can be checked in the JSON
                // read back into JsonLog.
                json.Log(new ArgumentException("bad", new IOException("disk")));
                DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(JsonLog));
                JsonLog log = (JsonLog)serializer.ReadObject(new MemoryStream(listener.Receive(ref from)));
                json.Close();
                Assert.Equal("bad", log.Message);
                // Level arrives as a string; a plain Log call is expected to give "3".
                Assert.Equal("3", log.Level);
                Assert.Equal("System.ArgumentException", log.ExceptionType);
                Assert.Equal("System.IO.IOException", log.InnerExceptionType);
                Assert.Equal(Logger.Source, log.Source);
            }
        }

        /// <summary>
        /// Answers one SMTP session on the port that app.config names and returns what it received.
        /// </summary>
        private static string ReceiveMail(Action send)
        {
            // The listener starts before send runs, so the client's connection has something to
            // accept it.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 2525);
            listener.Start();
            try
            {
                // Accepting and the SMTP exchange run on a pool thread while send runs on this
                // one.
                Task<string> session = Task.Run(() =>
                {
                    using (TcpClient client = listener.AcceptTcpClient())
                        return Converse(client.GetStream());
                });
                send();
                // A mail that never comes gives null rather than a hanging test.
                return session.Wait(10000) ? session.Result : null;
            }
            finally
            {
                // Stopping in finally frees the port for the next mail even when the wait times
                // out.
                listener.Stop();
            }
        }

        /// <summary>
        /// Plays a minimal SMTP server: greets with 220, answers 250 to each command, 354 to DATA
        /// then 250 after the lone "." line, and 221 to QUIT, recording every line read, message
        /// body included.
        /// </summary>
        private static string Converse(NetworkStream stream)
        {
            StreamReader reader = new StreamReader(stream, Encoding.ASCII);
            // SMTP lines end in CRLF, and AutoFlush sends each reply at once so the client is not
            // left waiting for it.
            StreamWriter writer = new StreamWriter(stream, Encoding.ASCII) { AutoFlush = true, NewLine = "\r\n" };
            StringBuilder received = new StringBuilder();
            writer.WriteLine("220 localhost");
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                received.AppendLine(line);
                if (line.StartsWith("DATA"))
                {
                    writer.WriteLine("354 go on");
                    while ((line = reader.ReadLine()) != ".")
                        received.AppendLine(line);
                    writer.WriteLine("250 queued");
                }
                else if (line.StartsWith("QUIT"))
                {
                    writer.WriteLine("221 bye");
                    break;
                }
                else
                {
                    writer.WriteLine("250 ok");
                }
            }
            return received.ToString();
        }

        [Fact]
        public void SendEmailAndSmtpLoggerDeliver()
        {
            // The received text must hold the sender and recipient in the envelope, the Subject
            // header and the body.
            string mail = ReceiveMail(() => Utils.SendEmail("Backup done", "robot@example.com", "admin@example.com", "Report", null));
            Assert.Contains("MAIL FROM:<robot@example.com>", mail);
            Assert.Contains("RCPT TO:<admin@example.com>", mail);
            Assert.Contains("Subject: Report", mail);
            Assert.Contains("Backup done", mail);

            SmtpLogger logger = new SmtpLogger("logger@example.com", "ops@example.com");
            // The test expects this earlier line to appear in the mail sent for the exception
            // below.
            logger.WriteLine("before the failure");
            mail = ReceiveMail(() => logger.Log(new Exception("Disk full")));
            Assert.Contains("MAIL FROM:<logger@example.com>", mail);
            Assert.Contains("RCPT TO:<ops@example.com>", mail);
            // The exception message becomes the subject, and the body holds its XML form.
            Assert.Contains("Subject: Disk full", mail);
            Assert.Contains("before the failure", mail);
            Assert.Contains("<Message>Disk full</Message>", mail);
        }
    }
}
