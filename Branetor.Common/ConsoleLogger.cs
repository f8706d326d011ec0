/*
 * Writes log lines and exception messages to the console, each prefixed with the local time as
 * HH:mm:ss, e.g. "[14:05:09] started". The severity overload prints in yellow and exceptions print
 * in red, and both then reset the foreground color. Exception logging can sound a beep first.
 */
namespace Branetor.Common {
    using System;
    using Branetor.Common;

    public class ConsoleLogger : ILogger {

        protected ConsoleColor DefaultConsoleColor;

        public ConsoleLogger() {
            // The color is captured once here, so each later reset restores this color even if
            // other code has changed it since.
            DefaultConsoleColor = Console.ForegroundColor;
        }

        public bool BeepOnException { get; set; }

        public void WriteLine(string message) {
            WriteLineToConsole(message);
        }

        public void WriteLine(string severity, string message) {
            Console.ForegroundColor = ConsoleColor.Yellow;
            WriteLineToConsole(String.Format("[{0}] {1}", severity, message));
            Console.ForegroundColor = DefaultConsoleColor;
        }

        public void Log(Exception ex) {
            Log(ex, LogLevels.Normal);
        }

        public void Log(Exception ex, LogLevels level) {
            if (BeepOnException) {
                Console.Beep();
            }
            Console.ForegroundColor = ConsoleColor.Red;
            WriteLineToConsole(ex.Message);
            Console.ForegroundColor = DefaultConsoleColor;
        }

        protected void WriteLineToConsole(string line) {
            Console.WriteLine(String.Format("[{0}] {1}", DateTime.Now.ToString("HH:mm:ss"), line));
        }

    }

}
