using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;

namespace Branetor.Common
{
    /// <summary>
    /// Manager for initialize, load and maintain <see cref="Branetor.Common.CronInfo"/>.
    /// </summary>
    public class CronManager
    {
        /// <summary>
        /// Gets a value indicating whether this instance is running.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is running; otherwise, <c>false</c>.
        /// </value>
        public bool IsRunning
        {
            get
            {
                // Running is defined only by whether a timer exists.
                return (timer != null);
            }    
        }

        /// <summary>
        /// Gets <see cref="Branetor.Common.CronInfo"/> a list of <see cref="Branetor.Common.CronInfo"/>(s).
        /// </summary>
        /// <value>The lines.</value>
        public List<CronInfo> Lines
        {
            get
            {
                // Returns the live list, not a copy.
                return cronInfoList;
            }
            set
            {
                cronInfoList = value;
            }
        }

        #region Timer
        /// <summary>
        /// Starts the specified cron data in a multi-lined string.
        /// </summary>
        /// <param name="lines">Cron data as multiple lines</param>
        public void Start(string lines)
        {
            Set(lines);
            Start();
        }

        /// <summary>
        /// Starts the specified cron data as a string.
        /// </summary>
        /// <param name="lines">Cron data as lines (array)</param>
        public void Start(string[] lines)
        {
            Set(lines);
            Start();
        }

        /// <summary>
        /// Starts the specified cron data as a <see cref="List{CronInfo}"/>.
        /// </summary>
        /// <param name="lines">Lines.</param>
        public void Start(List<CronInfo> lines)
        {
            Set(lines);
            Start();
        }

        /// <summary>
        /// Starts this instance.
        /// </summary>
        public void Start()
        {
            // Calling Start again restarts the timer, and Stop raises CronStopped first.
            if(IsRunning)
            {
                Stop();
            }

            // Always true after the Stop above.
            if(timer == null)
            {

                DateTime now = DateTime.Now;
                int minute = 60000;
                // This is the number of milliseconds already elapsed in the current minute.
                int elapsed = 1000 * now.Second + now.Millisecond;
                // The first tick lands on the next whole minute. Example: at 12:00:45.250, elapsed
                // = 45250 and dueTime = 14750. Exactly at :00.000, dueTime = 60000, so a full
                // minute is waited.
                int dueTime = minute - elapsed; 

                timerCallback = new TimerCallback(this.timer_Tick);
                // A System.Threading.Timer runs the callback on a thread-pool thread, so
                // CronRunCommand handlers run off the caller's thread.
                timer = new Timer(timerCallback, null, dueTime, minute);
                OnCronStarted();
                // @reboot entries run once per start, here on the caller's thread.
                RunReboot();
            }
            
        }

        /// <summary>
        /// Stops this instance.
        /// </summary>
        public void Stop()
        {
            if(timer != null)
            {
                // CronStopped is raised only if a timer existed.
                timer.Dispose();
                timer = null;
                timerCallback = null;
                OnCronStopped();
            }
        }
        #endregion
        
        /// <summary>
        /// Set the specified cron data. Lines deliminted by LF or CR+LF.
        /// </summary>
        /// <param name="lines">Cron data as multiple lines</param>
        public void Set(string lines)
        {
            if(String.IsNullOrEmpty(lines))
            {
                // An empty string throws too, not only null.
                throw new ArgumentNullException("lines");
            }

            // CR+LF leaves an empty entry between the two characters. Every entry, empty ones
            // included, goes to the array overload. Its result is ignored.
            string[] parts = lines.Split(new char[] { '\n', '\r' });
            Set(parts);
        }

        /// <summary>
        /// Set the specified cron data.
        /// </summary>
        /// <param name="lines">Cron data as lines (array)</param>
        public bool Set(string[] lines)
        {
            bool result = true;
            // The field is replaced before parsing. If a line's constructor throws, the field
            // keeps the entries parsed so far.
            cronInfoList = new List<CronInfo>();
            if(lines != null && lines.Length > 0)
            {
                for(int i = 0, a = lines.Length; i < a; i++)
                {
                    string currentLine = lines[i];
                    CronInfo info = new CronInfo(currentLine);
                    cronInfoList.Add(info);
                }
            }
            // Always true; failures surface only as exceptions.
            return result;
        }

        /// <summary>
        /// Set the specified cron data as a <see cref="List{CronInfo}"/>.
        /// </summary>
        /// <param name="lines">Lines.</param>
        public void Set(List<CronInfo> lines)
        {
            // Stores the caller's own list, so later changes to it are seen by the timer.
            cronInfoList = lines;
        }

        /// <summary>
        /// Runs any commands with an @reboot tokens
        /// </summary>
        protected void RunReboot()
        {
            if(cronInfoList != null && cronInfoList.Count > 0)
            {
                foreach(CronInfo cronInfo in cronInfoList)
                {
                    // Only @reboot entries that carry a command are run.
                    if(cronInfo.IsReboot && cronInfo.Command != null)
                    {
                        RunCommand(cronInfo);
                    }    
                }
            }
        }

        /// <summary>
        /// Runs the command using EventHandler.
        /// </summary>
        /// <param name="cronInfo">Cron info.</param>
        protected void RunCommand(CronInfo cronInfo)
        {
            try
            {
                // Handler exceptions are swallowed so that one failure does not stop the remaining
                // entries or escape the timer thread. Handlers after the failing one in the same
                // event are skipped.
                OnCronRunCommand(new CronEventArgs(cronInfo));
            }
            catch(Exception)
            {
            }
        }

        #region Private

        /// <summary>
        /// Event raised when 'Command' should be processed.
        /// </summary>
        /// <param name="stateInfo">State info.</param>
        protected void timer_Tick(object stateInfo)
        {
            // The time is read once, so all entries are tested against the same instant.
            DateTime now = DateTime.Now;
            // A copy is walked, so callers may change the live list while a tick runs; a null
            // list has no entries.
            List<CronInfo> lines = cronInfoList;
            if(lines == null)
                return;

            foreach(CronInfo info in lines.ToArray())
            {
                // Check if entry matches current time
                if(info == now)
                {
                    RunCommand(info);
                }
            }
        }

        /// <summary>
        /// Timer
        /// </summary>
        Timer timer;

        /// <summary>
        /// Timer callback
        /// </summary>
        TimerCallback timerCallback;

        List<CronInfo> cronInfoList = new List<CronInfo>();
        #endregion

        /// <summary>
        /// Occurs when cron started.
        /// </summary>
        public event EventHandler CronStarted;

        /// <summary>
        /// Raises the <see cref="E:CronStarted"/> event.
        /// </summary>
        protected virtual void OnCronStarted()
        {
            if (CronStarted != null) {
                // Raised synchronously on the thread that called Start.
                CronStarted(this, new EventArgs());
            }    
        }

        /// <summary>
        /// Occurs when cron stopped.
        /// </summary>
        public event EventHandler CronStopped;

        /// <summary>
        /// Raises the <see cref="E:CronStopped"/> event.
        /// </summary>
        protected virtual void OnCronStopped()
        {
            if (CronStopped != null) {
                CronStopped(this, new EventArgs());
            }    
        }

        /// <summary>
        /// Occurs when cron run command.
        /// </summary>
        public event EventHandler<CronEventArgs> CronRunCommand;

        /// <summary>
        /// Raises the <see cref="E:CronRunCommand"/> event.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected virtual void OnCronRunCommand(CronEventArgs e)
        {
            if (CronRunCommand != null) {
                // Raised on the timer thread for scheduled entries, or on the caller's thread via
                // RunReboot.
                CronRunCommand(this, e);
            }
        }
    }

    /// <summary>
    /// Cron event arguments.
    /// </summary>
    public class CronEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the <see cref="Branetor.Common.CronInfo"/> that raised the event. 
        /// </summary>
        /// <value>The info.</value>
        public CronInfo Info
        {
            get;
            // The setter is protected, so Info is fixed at construction unless a subclass changes
            // it.
            protected set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Branetor.Common.CronEventArgs"/> class.
        /// </summary>
        public CronEventArgs() : base() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="Branetor.Common.CronEventArgs"/> class.
        /// </summary>
        /// <param name="info">Info.</param>
        public CronEventArgs(CronInfo info) : this()
        {
            Info = info;
        }
    }

}
