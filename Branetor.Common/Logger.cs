namespace Branetor.Common {
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Static facade that fans each call out to every handler in Handlers; it also implements
    /// ILogger, so it can itself be placed in a handler list.
    /// </summary>
    public class Logger : ILogger {

        /// <summary>
        /// Starts with a single ConsoleLogger; assigning null makes both WriteLine and Log do
        /// nothing.
        /// </summary>
        public static List<ILogger> Handlers { get; set; } = new List<ILogger>() { new ConsoleLogger() };

        private static string source = null;
        /// <summary>
        /// Gets and sets the Source property of the log.
        /// </summary>
        public static string Source {
            get {
                // Computed lazily and cached, so setting Source to null makes the next read fall
                // back to the machine name again.
                if (source == null) {
                    source = System.Environment.MachineName;
                }
                return source;
            }
            set {
                source = value;
            }
        }

        private static int logLevel = (int) LogLevels.Normal;
        /// <summary>
        /// Gets and sets the current log level.
        /// </summary>
        public static int LogLevel {
            get {
                return logLevel;
            }
            set {
                // Values are clamped to the range Crash..Detailed, so setting 0 stores 1 and
                // setting 9 stores 5; values between the named levels, such as 2 or 4, are kept.
                if (value < (int) LogLevels.Crash) {
                    logLevel = (int) LogLevels.Crash;
                } else if (value > (int) LogLevels.Detailed) {
                    logLevel = (int)LogLevels.Detailed;
                } else {
                    logLevel = value;
                }
            }
        }

        /// <summary>
        /// Logs a string message.
        /// </summary>

        public static void WriteLine(string message) {
            // Plain messages count as Normal level, so they are dropped only when LogLevel is
            // below 3.
            if (Handlers != null && (int) LogLevels.Normal <= Logger.LogLevel) {
                foreach (ILogger handler in Handlers) {
                    handler.WriteLine(message);
                }
            }   
        }

        /// <summary>
        /// Logs a string message using params arguments.
        /// </summary>
        public static void WriteLine(string message, params object[] args) {
            // A message with braces but no matching arguments makes String.Format throw before
            // anything is logged.
            WriteLine(String.Format(message, args));
        }

        /// <summary>
        /// Logs an exception normal level.
        /// </summary>

        public static void Log(Exception ex) {
            Log(ex, (int) LogLevels.Normal);
        }

        /// <summary>
        /// Logs an exception with a specific level.
        /// </summary>
        
        public static void Log(Exception ex, LogLevels level) {
            Log(ex, (int)level);
        }

        /// <summary>
        /// Logs an exception with a specific level.
        /// </summary>

        public static void Log(Exception ex, int level) {

            // A smaller level number is more severe: an entry passes when its level is at or below
            // the current LogLevel, so Crash (1) always passes the clamped setting.
            if (Handlers != null && ex != null && level <= Logger.LogLevel) {
                foreach (ILogger handler in Handlers) {
                    // The UDP handlers check the level again, so they are handed the entry's own
                    // level; the others receive only the exception.
                    if (handler is UdpLogger) {
                        ((UdpLogger) handler).Log(ex, (LogLevels) level);
                    } else if (handler is UdpJsonLogger) {
                        ((UdpJsonLogger) handler).Log(ex, (LogLevels) level);
                    } else {
                        handler.Log(ex);
                    }
                }
            }

        }

        void ILogger.WriteLine(string message) {
            WriteLine(message);
        }

        void ILogger.Log(Exception ex) {
            Log(ex);
        }

    }

}
