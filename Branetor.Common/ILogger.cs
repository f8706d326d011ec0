/*
 * Declares the two calls each logger implements and the numeric levels used to filter exceptions.
 */
namespace Branetor.Common {
    using System;

    public interface ILogger {

        void WriteLine(string message);
        void Log(Exception ex);

    }

    public enum LogLevels {
        Crash = 1,
        Normal = 3,
        Detailed = 5
    }

}
