using System;
using System.Runtime.CompilerServices;

namespace Branetor.Common
{
    /// <summary>
    /// Crontab information.
    /// </summary>
    [Serializable]
    public partial class CronInfo
    {
        /// <summary>
        /// Gets or sets the command that will be executed.
        /// </summary>
        /// <value>The command.</value>
        public string Command
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets minute mask converted from first token of crontab line.
        /// </summary>
        /// <value>The minute mask.</value>
        public ulong MinuteMask;

        /// <summary>
        /// Gets or sets hour mask converted from 2nd token of crontab line.
        /// </summary>
        /// <value>The hour mask.</value>
        public uint HourMask;

        /// <summary>
        /// Gets or sets DOM mask converted from 3th token of crontab line.
        /// </summary>
        /// <value>The DOM mask.</value>
        public uint DomMask;

        /// <summary>
        /// Gets or sets month mask converted from 4th token of crontab line.
        /// </summary>
        /// <value>The month mask.</value>
        public uint MonthMask;

        /// <summary>
        /// Gets or sets DOW mask converted from 5th token of crontab line.
        /// </summary>
        /// <value>The DOW mask.</value>
        public ushort DowMask;

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="Branetor.Common.CronInfo"/> is a command that is executed by @reboot.
        /// </summary>
        /// <value>
        ///  The command will be execute once when program is started.
        /// </value>
        public bool IsReboot
        {
            get;
            set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Branetor.Common.CronInfo"/> class.
        /// </summary>
        public CronInfo()
        {
            
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="Branetor.Common.CronInfo"/> class.
        /// </summary>
        /// <param name="line">A complete line of crontab.</param>
        public CronInfo(string line)
        {
            this.Parse(line);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Branetor.Common.CronInfo"/> class using five entries.
        /// </summary>
        /// <param name="minutes">Minutes.</param>
        /// <param name="hours">Hours.</param>
        /// <param name="dom">Day of month.</param>
        /// <param name="month">Month.</param>
        /// <param name="dow">Day of week.</param>
        public CronInfo(string minutes, string hours, string dom, string month, string dow)
        {
            // Fields are joined with single spaces so this constructor goes through the same line
            // parser as the one-string constructor; each argument should therefore be a single
            // token.
            Parse(String.Format("{0} {1} {2} {3} {4}", minutes, hours, dom, month, dow));
        }

        /// <summary>
        /// Clears this instance.
        /// </summary>
        protected void Clear()
        {
            // With every mask zero, CompareMask can never match, so a cleared entry fires at no
            // time.
            MinuteMask = 0;
            HourMask = 0; 
            DomMask = 0; 
            MonthMask = 0; 
            DowMask = 0;
            Command = null;
            IsReboot = false;
        }

        /// <summary>
        /// Parses a complete line of crontab.
        /// </summary>
        /// <param name="line">A complete line of crontab.</param>
        protected void Parse(string line)
        {
            Clear();
            // A blank line or a comment leaves the entry cleared.
            line = (line ?? String.Empty).Trim();
            if(line.Length == 0 || line.StartsWith("#"))
                return;

            // Split into the five time fields and the command, which keeps its inner white space.
            string[] tokens = line.Split(new char[] { ' ', '\t' }, 6, StringSplitOptions.RemoveEmptyEntries);
            if(tokens[0] == "@reboot")
            {
                IsReboot = true;
                Command = line.Substring(tokens[0].Length).Trim();
                return;
            }

            MinuteMask = CreateMask(tokens[0], false);
            HourMask = (uint) CreateMask(tokens[1], false);
            DomMask = (uint) CreateMask(tokens[2], false);
            MonthMask = (uint) CreateMask(tokens[3], false);
            DowMask = (ushort) CreateMask(tokens[4], true);
            if(tokens.Length > 5)
                Command = tokens[5].Trim();
        }

        #region Operators
        /// <summary>
        /// Compares the <see cref="Branetor.Common.CronInfo"/> with a <see cref="System.DateTime"/> instance.
        /// </summary>
        /// <param name="info">Information.</param>
        /// <param name="now">Now.</param>
        public static bool operator ==(CronInfo info, DateTime now)
        {
            // This is not equality between two CronInfo objects. It tests whether the entry is due
            // at the given time, and a null entry gives false.
            return CompareMask(info, now);
        }

        /// <summary>
        /// Compares the <see cref="Branetor.Common.CronInfo"/> with a <see cref="System.DateTime"/> instance.
        /// </summary>
        /// <param name="info">Information.</param>
        /// <param name="now">Now.</param>
        public static bool operator !=(CronInfo info, DateTime now)
        {
            // Plain negation, so a null entry compared with any time gives true.
            return !CompareMask(info, now);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
        /// </returns>
        public override int GetHashCode()
        {
            // Keeps reference-based hashing, since == here compares against a DateTime and not
            // another CronInfo.
            return base.GetHashCode();
        }
        #endregion

        /// <summary>
        /// Creates a mask from crontab value.
        /// </summary>
        /// <returns>The mask.</returns>
        /// <param name="cronValue">Crontab value.</param>
        /// <param name="isDow">If set to <c>true</c> is dow.</param>
        protected static ulong CreateMask(string cronValue, bool isDow)
        {
            ulong mask = 0;
            // Null and empty input both throw, so every field must have text.
            if(String.IsNullOrEmpty(cronValue))
                throw new ArgumentNullException("cronValue", "Input parameter cannot be null or empty!");

            // Convert text values to numeric values in case of DOW
            if(isDow)
            {
                // Lower-casing first lets "MON", "Mon" and "mon" all map to the same digit. Names
                // are only replaced in the day-of-week field; in the other fields a name reaches
                // the final else and throws.
                cronValue = cronValue.ToLower();
                cronValue = cronValue.Replace("mon", "1");
                cronValue = cronValue.Replace("tue", "2");
                cronValue = cronValue.Replace("wed", "3");
                cronValue = cronValue.Replace("thu", "4");
                cronValue = cronValue.Replace("fri", "5");
                cronValue = cronValue.Replace("sat", "6");
                // Sunday becomes 7 here and is folded onto bit 0 below. Example: "sun" gives "7",
                // which gives mask 0x01, matching DayOfWeek.Sunday = 0.
                cronValue = cronValue.Replace("sun", "7");
            }

            // "*" sets all 64 bits, so the field matches any value whatever width the target mask
            // has.
            int value = 0;
            // If value is a star
            if(cronValue == "*")
            {
                // Set all bits to true
                mask = 0xFFFFFFFFFFFFFFFFul;
            }
                // If cronValue is a single number
            else if(int.TryParse(cronValue, out value))
            {
                // Set specific bit to true, Sunday is bit 0
                if(isDow && value == 7)
                    mask |= 0x01ul;
                else
                    mask |= 0x01ul << value;
            }
            else
            {
                // Split cronValue into tokens
                string[] tokens = cronValue.Split(new char[] { ',' });

                // Iterate tokens
                foreach(string token in tokens)
                {
                    int start;
                    int end;
                    uint limit;
                    uint interval;

                    // If token contains a dash
                    if(token.Contains("-"))
                    {
                        // Split token into parts; a step may follow the range, as in "0-30/5"
                        string[] parts = token.Split(new char[] { '-', '/' });
                        if(parts.Length >= 1)
                        {
                            start = -1;
                            end = -1;
                            int step = 1;
                            int.TryParse(parts[0], out start);
                            int.TryParse(parts[1], out end);
                            if(parts.Length > 2 && (!int.TryParse(parts[2], out step) || step < 1))
                                throw new Exception("Cannot parse a number.");
                            // The range is inclusive and needs start < end; otherwise no bit is
                            // set. Example: "1-5" gives bits 1..5, which is 0x3E. A day-of-week
                            // range ending at Sunday, 7, sets bit 0 for it.
                            if(start >= 0 && start < end)
                                // Set all selected bits to true
                                for(int i = start; i <= end; i += step)
                                    mask |= 0x01ul << (isDow ? i % 7 : i);
                        }
                    }
                    else if(token.Contains("/"))
                    {
                        limit = 0;
                        interval = 0;       
                        // Split token into parts
                        string[] parts =  token.Split(new char[] { '/' });
                        if (parts != null && parts.Length == 2)
                        {
                            uint.TryParse(parts[0], out limit);
                            if(!uint.TryParse(parts[1], out interval) || interval == 0)
                                throw new Exception("Cannot parse a number.");
                            // Small hack to make '*/10' equal to '0-60/10'
                            if(limit > 64 || parts[0] == "*")
                                limit = 64;
                            for (uint j = 0; j < limit && j < 64; j++ )
                                if (j % interval == 0)
                                    mask |= 0x01ul << (int) j;
                        }
                    }
                    // Else if token is a number
                    else if(int.TryParse(token, out value))
                    {
                        // Check if this is Sunday
                        if(isDow && value == 7)
                            // Set it to Sunday
                            mask |= 0x01ul;
                        else
                            mask |= 0x01ul << value;
                    }
                    else
                    {
                        // Crontab should have fail, throw exception
                        throw new Exception("Cannot parse a number.");
                    }

                }
            }

            return mask;
        }

        /// <summary>
        /// Compares with the specified DateTime.
        /// </summary>
        /// <param name="cronInfo">Cron info.</param>
        /// <param name="now">Now.</param>
        protected static bool CompareMask(CronInfo cronInfo, DateTime now)
        {
            bool result = false;
            // The cast to object avoids calling the overloaded == operator. A null entry is never
            // due.
            if((object)cronInfo != null)
            {
                // If this instance is a Reboot, just return false, if cron performed a reboot, it doesn't mean
                // we should run this command once more.
                if(cronInfo.IsReboot)
                {
                    // An @reboot entry never matches a clock time, so the minute timer never fires
                    // it.
                    return false;
                }
                // Compare first token
                bool minute = ((cronInfo.MinuteMask & (0x01ul << now.Minute)) == (0x01ul << now.Minute));

                // Compare second token
                bool hour = ((cronInfo.HourMask & (0x01u << now.Hour)) == (0x01u << now.Hour));

                // Compare third token
                bool dom = ((cronInfo.DomMask & (0x01u << now.Day)) == (0x01u << now.Day));

                // Compare fourth token
                bool month = ((cronInfo.MonthMask & (0x01u << now.Month)) == (0x01u << now.Month));

                // Compare fifth token
                bool dow = ((cronInfo.DowMask & (0x01u << (int)now.DayOfWeek)) == (0x01u << (int)now.DayOfWeek));

                // All five fields must match, including day-of-month and day-of-week together.
                result = (minute && hour && dom && month && dow);
            }
            return result;
        }
    }
}
