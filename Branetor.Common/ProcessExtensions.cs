/*
 * Starts the given Process running a command line through cmd.exe with no window, taking the
 * working directory from the command's text.
 */
namespace Branetor.Common
{
    #region Using Directives
    using System.Diagnostics;
    using System.IO;
    #endregion

    /// <summary>
    /// Class ProcessExtensions.
    /// </summary>
    public static class ProcessExtensions
    {
        /// <summary>
        /// Run as cmd.exe.
        /// </summary>
        /// <param name="process">The process.</param>
        /// <param name="command">The command.</param>
        public static void Run(this Process process, string command)
        {
            ProcessStartInfo info = new ProcessStartInfo();
            // /C makes cmd.exe run the command and then exit.
            info.Arguments = "/C " + command;
            info.FileName = "cmd.exe";
            info.UseShellExecute = false;
            info.CreateNoWindow = true;
            // The whole command is treated as a path, so "C:\tools\app.exe -x" gives "C:\tools",
            // and a command with no directory part gives an empty string.
            info.WorkingDirectory = Path.GetDirectoryName(command);
            process.StartInfo = info;
            process.Start();
        }
    }
}
