/*
 * Checks CronInfo, which parses a crontab line into one bit mask per field plus a command, and
 * CronManager, which runs @reboot lines on Start and scheduled lines from a timer. A CronInfo is
 * matched against a DateTime with the == and != operators.
 */
namespace Branetor.Common.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using Xunit;

    public class CronTests
    {
        [Fact]
        public void EntryIsDueAtItsTimesOnly()
        {
            // Five fields (minute, hour, day of month, month, weekday) come before the command;
            // mon-fri is a weekday range.
            CronInfo info = new CronInfo("30 12 * * mon-fri backup --all");
            Assert.Equal("backup --all", info.Command);
            Assert.True(info == new DateTime(2026, 12, 14, 12, 30, 0));   // Monday
            // 12:31 fails the minute field; the next check has the right time but fails on the
            // weekday.
            Assert.False(info == new DateTime(2026, 12, 14, 12, 31, 0));
            Assert.False(info == new DateTime(2026, 12, 13, 12, 30, 0));  // Sunday
            Assert.True(info != new DateTime(2026, 12, 13, 12, 30, 0));
        }

        [Fact]
        public void FieldsSetTheirBits()
        {
            CronInfo info = new CronInfo("*/15", "1,3", "2-4", "*", "sun");
            Assert.Equal((1ul << 0) | (1ul << 15) | (1ul << 30) | (1ul << 45) | (1ul << 60), info.MinuteMask);
            Assert.Equal((1u << 1) | (1u << 3), info.HourMask);
            Assert.Equal((1u << 2) | (1u << 3) | (1u << 4), info.DomMask);
            Assert.Equal(uint.MaxValue, info.MonthMask);
            // Sunday is bit 0, so a mask of 1 means sun alone; with no command text, Command is
            // null.
            Assert.Equal(1, info.DowMask);
            Assert.Null(info.Command);
            // Weekday 7 also maps to Sunday, names ignore case, and fri-sun wraps from bits 5 and
            // 6 round to bit 0.
            Assert.Equal(1, new CronInfo("0 0 * * 7").DowMask);
            Assert.Equal(1 << 6 | 1, new CronInfo("0 0 * * SAT,Sun").DowMask);
            Assert.Equal(1 << 5 | 1 << 6 | 1, new CronInfo("0 0 * * fri-sun").DowMask);
            // A step on a range counts from the range's start: 10-20/5 gives 10, 15 and 20.
            Assert.Equal((1ul << 10) | (1ul << 15) | (1ul << 20), new CronInfo("10-20/5 * * * *").MinuteMask);
        }

        [Fact]
        public void BlankCommentAndRebootLines()
        {
            // An empty line sets no minute bits.
            Assert.Equal(0ul, new CronInfo("").MinuteMask);
            CronInfo comment = new CronInfo("# 0 0 * * * not a job");
            Assert.Null(comment.Command);
            // A comment line has no command and is expected not to match the current time.
            Assert.False(comment == DateTime.Now);
            // @reboot keeps the rest of the line as the command, double space included, and does
            // not match the current time, so only Start runs it.
            CronInfo reboot = new CronInfo("@reboot start  server");
            Assert.True(reboot.IsReboot);
            Assert.Equal("start  server", reboot.Command);
            Assert.False(reboot == DateTime.Now);
        }

        [Fact]
        public void FieldThatIsNoNumberThrows()
        {
            // Unknown field text, an unknown weekday name and a step of zero each throw;
            // Assert.Throws wants exactly Exception, not a subclass.
            Assert.Throws<Exception>(() => new CronInfo("x * * * * job"));
            Assert.Throws<Exception>(() => new CronInfo("0 0 * * someday job"));
            Assert.Throws<Exception>(() => new CronInfo("*/0 * * * * job"));
            Assert.Throws<Exception>(() => new CronInfo("0-30/0 * * * * job"));
        }

        [Fact]
        public void ManagerRunsRebootOnStartAndScheduledByTimer()
        {
            CronManager manager = new CronManager();
            List<string> commands = new List<string>();
            int callerThread = Thread.CurrentThread.ManagedThreadId;
            int rebootThread = 0;
            int scheduledThread = 0;
            ManualResetEvent scheduled = new ManualResetEvent(false);
            bool stopped = false;
            // Records each command and the thread it ran on; the every-minute run also adds a line
            // during the tick, and the after run signals the wait.
            manager.CronRunCommand += (s, e) =>
            {
                lock (commands) commands.Add(e.Info.Command);
                if (e.Info.IsReboot)
                {
                    rebootThread = Thread.CurrentThread.ManagedThreadId;
                }
                else if (e.Info.Command == "every-minute")
                {
                    scheduledThread = Thread.CurrentThread.ManagedThreadId;
                    // A handler may change the list while the tick walks it.
                    manager.Lines.Add(new CronInfo("0 0 30 2 * added"));
                }
                else
                {
                    scheduled.Set();
                }
            };
            manager.CronStopped += (s, e) => stopped = true;

            // Lines are a reboot job, a job every minute, one due only on 30 February, and a
            // second every-minute job; CRLF line ends are used.
            manager.Start("@reboot warm-up\r\n* * * * * every-minute\r\n0 0 30 2 * never\r\n* * * * * after\r\n");
            Assert.True(manager.IsRunning);
            // The reboot job has already run on the caller's thread by the time Start returns.
            Assert.Equal(new[] { "warm-up" }, commands);
            Assert.Equal(callerThread, rebootThread);

            // Up to 65 seconds lets the timer reach the next minute boundary.
            Assert.True(scheduled.WaitOne(TimeSpan.FromSeconds(65)));
            manager.Stop();
            Assert.True(stopped);
            Assert.False(manager.IsRunning);
            // Scheduled jobs run on a timer thread, not the caller's.
            Assert.NotEqual(callerThread, scheduledThread);
            lock (commands)
            {
                // The never job and the added line did not run, and after still ran once the
                // handler had changed the list mid-tick.
                Assert.Equal(new[] { "warm-up", "every-minute", "after" }, commands);
            }
        }
    }
}
