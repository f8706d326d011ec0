/*
 * Declares the logging contract and numeric log levels; lower numbers mark more severe events.
 */
using System;

namespace Branetor.Common
{
    public interface ILogger
    {
        void WriteLine(string message);
        void Log(Exception ex);
    }

    public enum LogLevels
    {
        Crash = 1,
        Normal = 3,
        Detailed = 5
    }
}
