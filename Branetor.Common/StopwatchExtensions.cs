#region Using Directives
using System;
using System.Diagnostics;
#endregion

namespace Branetor.Common
{
	/// <summary>
    /// Class StopwatchExtensions.
    /// </summary>
	public static class StopwatchExtensions
	{
		#region Public Methods

        /// <summary>
        /// Writes the line.
        /// </summary>
        /// <param name="sw">The sw.</param>
		public static void WriteLine(this Stopwatch sw)
		{
			// Prints only the elapsed time; the stopwatch keeps running, so repeated calls show
			// cumulative time since start.
			Console.WriteLine(sw.Elapsed);
		}

        /// <summary>
        /// Writes the line.
        /// </summary>
        /// <param name="sw">The sw.</param>
        /// <param name="message">The message.</param>
		public static void WriteLine(this Stopwatch sw, string message)
		{
			// Elapsed is formatted by TimeSpan.ToString before the message, for example
			// "00:00:01.2345678: loaded".
			Console.WriteLine(sw.Elapsed + ": " + message);
		}

		#endregion
	}
}
