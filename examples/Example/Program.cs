/*
 * Hooks CronManager's start, run and stop events to Logger, starts it with a two-line crontab and
 * stops it, then prints a file size and a slug to the console.
 */
namespace Branetor.Common.Example
{
    using System;
    using Branetor.Common;

    /// <summary>
    /// Starts a crontab whose @reboot line is reported through Logger, and prints two helpers' results.
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            CronManager cron = new CronManager();
            cron.CronStarted += (sender, e) => Logger.WriteLine("Cron started");
            cron.CronRunCommand += (sender, e) => Logger.WriteLine("Running '{0}'", e.Info.Command);
            cron.CronStopped += (sender, e) => Logger.WriteLine("Cron stopped");
            cron.Start("@reboot backup --full\n*/15 * * * * backup --incremental\n");
            Logger.WriteLine("Next '{0}' is due at :00, :15, :30 and :45", cron.Lines[1].Command);
            cron.Stop();

            // 1572864 is 1.5 × 1048576, so StringTests expects this to print 1.5 MB.
            Console.WriteLine("1572864 bytes: {0}", 1572864L.ToFileSize());
            Console.WriteLine("Slug: {0}", "Weekly Report 2026.pdf".Slug());
        }
    }
}
