namespace Models
{
    partial class ScheduleTimer
    {
        class ScheduleEntry : System.IComparable<ScheduleEntry>
        {
            public readonly DownloadManager Site;
            public readonly System.DateTime Time;
            public readonly bool isRepeating;

            public ScheduleEntry(DownloadManager site, System.TimeSpan timeOfDay)
            {
                Site = site;
                Time = System.DateTime.Today + timeOfDay;
                if (Time < System.DateTime.Now)
                    Time = Time.AddDays(1);
                isRepeating = true;
                return;
            }

            public ScheduleEntry(DownloadManager site, System.DateTime time)
            {
                Site = site;
                Time = time;
                isRepeating = true;
                return;
            }

            public ScheduleEntry(DownloadManager site)
            {
                Site = site;
                Time = System.DateTime.Now;
                isRepeating = false;
                return;
            }

            public int CompareTo(ScheduleEntry other)
            {
                return Time.CompareTo(other.Time);
            }
        }

        System.Collections.Generic.List<ScheduleEntry> entries;
        System.Timers.Timer timer;
        ConnectionManager manager;
        public ScheduleTimer(ConnectionManager owner)
        {
            manager = owner;
            entries = new System.Collections.Generic.List<ScheduleEntry>();
            timer = new System.Timers.Timer();
            timer.Elapsed += OnTimerElapsed;
            return;
        }

        public void Schedule(DownloadManager site, System.TimeSpan[] times, bool now)
        {
            ScheduleEntry entry;
            for (int index = entries.Count - 1; 0 <= index; index--)
            {
                entry = entries[index];
                if (entry.Site == site)
                    entries.RemoveAt(index);
            }
            if (now == true)
                entries.Add(new ScheduleEntry(site));
            foreach (System.TimeSpan time in times)
            {
                entries.Add(new ScheduleEntry(site, time));
            }
            entries.Sort();
            UpdateTimer();
            return;
        }

        void UpdateTimer()
        {
            timer.Enabled = false;
            if (entries.Count == 0)
                return;
            ScheduleEntry next = entries[0];
            System.TimeSpan[] steps = {new System.TimeSpan(4, 0, 0), new System.TimeSpan(1, 0, 0), new System.TimeSpan(0, 10, 0), new System.TimeSpan(0, 2, 0), new System.TimeSpan(0, 0, 30), new System.TimeSpan(0, 0, 10), new System.TimeSpan(0, 0, 2)};
            timer.Interval = 1000;
            foreach (System.TimeSpan step in steps)
            {
                if (System.DateTime.Now + step < next.Time)
                {
                    timer.Interval = step.TotalMilliseconds / 2;
                    break;
                }
            }
            timer.Enabled = true;
            return;
        }
    }
}

namespace Models
{
    partial class ScheduleTimer
    {
        /// <summary>
        /// 時刻になったサイトを接続し、繰り返す予定は翌日に入れ直します。
        /// </summary>
        void OnTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            System.Collections.Generic.List<ScheduleEntry> due = new System.Collections.Generic.List<ScheduleEntry>();
            lock (entries)
            {
                while (entries.Count != 0 && entries[0].Time <= System.DateTime.Now)
                {
                    ScheduleEntry entry = entries[0];
                    entries.RemoveAt(0);
                    due.Add(entry);
                    if (entry.isRepeating)
                        entries.Add(new ScheduleEntry(entry.Site, entry.Time.AddDays(1)));
                }
                entries.Sort();
            }
            foreach (ScheduleEntry entry in due)
            {
                if (entry.Site.FilterSettings.AutoStartUrlReset)
                    entry.Site.InitializationUrlList();
                manager.Connect(entry.Site);
            }
            UpdateTimer();
        }
    }
}
