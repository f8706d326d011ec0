/*
 * Checks monitor items: CountMonitorItem works out its completed fraction from Current and Total
 * and raises property, progress and status events, and TimeoutMonitorItem runs for a given time,
 * reporting progress each period until it completes and returning to Ready when stopped.
 */
namespace Branetor.Common.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using Xunit;

    public class MonitorTests
    {
        [Fact]
        public void CountMonitorItemReportsProgressAndStatus()
        {
            CountMonitorItem item = new CountMonitorItem();
            // Total is set before the handlers are attached, so only the change to Current is
            // recorded.
            item.Total = 4;
            List<string> changed = new List<string>();
            MonitorProgressEventArgs progress = null;
            MonitorStatusEventArgs status = null;
            item.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            item.ProgressChanged += (s, e) => progress = e;
            item.StatusChanged += (s, e) => status = e;

            // 3 of 4 gives 0.75, a fraction rather than a percent; PercentCompleted's change is
            // raised before Current's.
            item.Current = 3;
            Assert.Equal(0.75, progress.PercentCompleted);
            Assert.Same(item, progress.Item);
            Assert.Equal(0.75, item.PercentCompleted);
            Assert.Equal(new[] { "PercentCompleted", "Current" }, changed);

            item.SetStatus(MonitorStatus.Running);
            // A new item starts Ready, and the status event carries both the old and the new
            // status.
            Assert.Equal(MonitorStatus.Ready, status.OldStatus);
            Assert.Equal(MonitorStatus.Running, status.NewStatus);
            Assert.Equal(MonitorStatus.Running, item.Status);
        }

        [Fact]
        public void TimeoutMonitorItemRunsToCompletion()
        {
            TimeoutMonitorItem item = new TimeoutMonitorItem();
            // Period sets how often progress is reported: 50 ms steps over a 1500 ms run should
            // give many reports.
            item.Period = TimeSpan.FromMilliseconds(50);
            List<string> events = new List<string>();
            List<double> fractions = new List<double>();
            ManualResetEvent completed = new ManualResetEvent(false);
            item.Started += (s, e) => { lock (events) events.Add("Started"); };
            item.StatusChanged += (s, e) => { lock (events) events.Add(e.NewStatus.ToString()); };
            item.ProgressChanged += (s, e) => { lock (events) fractions.Add(e.PercentCompleted); };
            item.Completed += (s, e) => { lock (events) events.Add("Completed"); completed.Set(); };

            item.Start(TimeSpan.FromMilliseconds(1500));
            Assert.True(completed.WaitOne(5000));
            // The pause gives any late event time to arrive, so Single can show Completed fired
            // once.
            Thread.Sleep(200);
            lock (events)
            {
                Assert.Contains("Started", events);
                Assert.Contains("Running", events);
                Assert.Single(events, "Completed");
                Assert.True(fractions.Count > 1);
                // Progress ends at exactly 1 and stays below 1 before that.
                Assert.Equal(1, fractions[fractions.Count - 1]);
                Assert.All(fractions.GetRange(0, fractions.Count - 1), f => Assert.True(f < 1));
            }

            item.Stop();
            // Stop after completion puts the item back to Ready.
            Assert.Equal(MonitorStatus.Ready, item.Status);
        }
    }
}
