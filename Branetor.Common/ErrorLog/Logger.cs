/*
 * Writes an exception's message, type and stack trace to a file only when the level equals Crash.
 * Other levels write nothing, and that includes the Normal default used by Log(ex). The explicit
 * ILogger members forward to the static methods.
 */
using System;
using System.IO;

namespace Branetor.Common
{
    public class Logger : ILogger
    {
        public static int LogLevel
        {
            get
            {
                return (int) LogLevels.Normal;
            }
        }

        public static void WriteLine(string message)
        {

        }

        public static void Log(Exception ex)
        {
            Log(ex, (int) LogLevels.Normal);
        }

        public static void Log(Exception ex, LogLevels level)
        {
            Log(ex, (int) level);
        }

        public static void Log(Exception ex, int level)
        {
            if (ex != null && level == (int) LogLevels.Crash)
            {
                try
                {
                    const string logFile = "error.log";
                    // The relative name resolves against the working directory, each crash
                    // overwrites the file, and any write failure is swallowed.
                    File.WriteAllText(logFile, ex.Message + Environment.NewLine + Environment.NewLine + ex.GetType() + Environment.NewLine + ex.StackTrace);
                }
                catch { }
            }
        }

        #region ILogger Members

        void ILogger.WriteLine(string message)
        {
            Logger.WriteLine(message);
        }

        void ILogger.Log(Exception ex)
        {
            Logger.Log(ex);
        }

        #endregion
    }
}
