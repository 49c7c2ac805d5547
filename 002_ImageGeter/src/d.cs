namespace Settings3
{
    partial class SettingsBinder2
    {
        public abstract partial class BindingBase
        {
            public readonly string Key;
            bool enabled;

            public BindingBase(string key)
            {
                Key = key;
                enabled = true;
                return;
            }

            public abstract object GetValue();

            public abstract bool SupportsType(System.Type type);

            public abstract void SetValue(object value);

            public abstract bool OwnsControl(object control);
        }

        public class RadioPairBinding : BindingBase
        {
            readonly System.Windows.Forms.RadioButton primaryButton;
            readonly System.Windows.Forms.RadioButton secondaryButton;

            public RadioPairBinding(string name, System.Windows.Forms.RadioButton primary)
                : this(name, primary, ((System.Windows.Forms.RadioButton)null))
            {
                return;
            }

            public RadioPairBinding(string name, System.Windows.Forms.RadioButton primary, System.Windows.Forms.RadioButton secondary)
                : base(name)
            {
                primaryButton = primary;
                secondaryButton = secondary;
                return;
            }

            public override void SetValue(object value)
            {
                primaryButton.Checked = (bool)value;
                if (secondaryButton != null)
                    secondaryButton.Checked = !(bool)value;
                return;
            }

            public override object GetValue()
            {
                return primaryButton.Checked;
            }

            public override bool SupportsType(System.Type type)
            {
                return type == typeof(bool);
            }

            public override bool OwnsControl(object control)
            {
                if (primaryButton == control || secondaryButton == control)
                    return true;
                return false;
            }
        }

        public class NumericBinding<T> : BindingBase
        {
            int divisor;
            System.Windows.Forms.NumericUpDown upDown;

            public NumericBinding(string name, System.Windows.Forms.NumericUpDown ud)
                : this(name, ud, 1)
            {
                return;
            }

            public NumericBinding(string name, System.Windows.Forms.NumericUpDown ud, int min)
                : base(name)
            {
                upDown = ud;
                divisor = min;
                if (typeof(T) == typeof(int))
                    return;
                if (typeof(T) == typeof(long))
                    return;
                if (typeof(T) == typeof(float))
                    return;
                throw new System.Exception();
            }

            public override void SetValue(object value)
            {
                if (value.GetType() == typeof(int))
                {
                    upDown.Value = (int)value / divisor;
                    return;
                }
                if (value.GetType() == typeof(long))
                {
                    upDown.Value = (long)value / divisor;
                    return;
                }
                if (value.GetType() == typeof(float))
                {
                    upDown.Value = (decimal)((float)value / divisor);
                    return;
                }
                throw new System.Exception();
            }

            public override object GetValue()
            {
                if (typeof(T) == typeof(int))
                    return (int)(upDown.Value * divisor);
                if (typeof(T) == typeof(long))
                    return (long)(upDown.Value * divisor);
                if (typeof(T) == typeof(float))
                    return (float)(upDown.Value * divisor);
                throw new System.Exception();
            }

            public override bool SupportsType(System.Type type)
            {
                return type == typeof(T);
            }

            public override bool OwnsControl(object control)
            {
                return upDown == control;
            }
        }

        public class TextBoxBinding : BindingBase
        {
            System.Windows.Forms.TextBox textBox;

            public TextBoxBinding(string name, System.Windows.Forms.TextBox tb)
                : base(name)
            {
                textBox = tb;
                return;
            }

            public override void SetValue(object value)
            {
                textBox.Text = (string)value;
                return;
            }

            public override object GetValue()
            {
                return textBox.Text;
            }

            public override bool SupportsType(System.Type type)
            {
                return type == typeof(string);
            }

            public override bool OwnsControl(object control)
            {
                return textBox == control;
            }
        }

        public class CheckBoxBinding : BindingBase
        {
            System.Windows.Forms.CheckBox checkBox;

            public CheckBoxBinding(string name, System.Windows.Forms.CheckBox cb)
                : base(name)
            {
                checkBox = cb;
            }

            public override void SetValue(object value)
            {
                checkBox.Checked = (bool)value;
            }

            public override object GetValue()
            {
                return checkBox.Checked;
            }

            public override bool SupportsType(System.Type type)
            {
                return type == typeof(bool);
            }

            public override bool OwnsControl(object control)
            {
                return checkBox == control;
            }
        }

        public class RadioGroupBinding<T> : BindingBase
        {
            System.Windows.Forms.RadioButton[] buttons;
            T[] values;

            public RadioGroupBinding(string name, System.Windows.Forms.RadioButton[] rbs, T[] vals)
                : base(name)
            {
                if (rbs.Length != vals.Length)
                    throw new System.Exception();
                buttons = rbs;
                values = vals;
            }

            public override void SetValue(object value)
            {
                for (int i = 0; i < buttons.Length; i++)
                {
                    if (values[i].Equals(value))
                    {
                        buttons[i].Checked = true;
                        return;
                    }
                }
                throw new System.Exception();
            }

            public override object GetValue()
            {
                for (int i = 0; i < buttons.Length; i++)
                {
                    if (buttons[i].Checked)
                        return values[i];
                }
                throw new System.Exception();
            }

            public override bool SupportsType(System.Type type)
            {
                return type == typeof(T);
            }

            public override bool OwnsControl(object control)
            {
                foreach (System.Windows.Forms.RadioButton button in buttons)
                {
                    if (button == control)
                        return true;
                }
                return false;
            }
        }

        public class CharTextBoxBinding : BindingBase
        {
            System.Windows.Forms.TextBox textBox;

            public CharTextBoxBinding(string name, System.Windows.Forms.TextBox tb)
                : base(name)
            {
                textBox = tb;
            }

            public override void SetValue(object value)
            {
                textBox.Text = value.ToString();
            }

            public override object GetValue()
            {
                if (textBox.Text.Length == 0)
                    return ' ';
                return textBox.Text[0];
            }

            public override bool SupportsType(System.Type type)
            {
                return type == typeof(char);
            }

            public override bool OwnsControl(object control)
            {
                return textBox == control;
            }
        }

        public class StringArrayBinding : BindingBase
        {
            App.Controls.StringListControl listControl;
            public StringArrayBinding(string name, App.Controls.StringListControl control)
                : base(name)
            {
                listControl = control;
                return;
            }

            public override void SetValue(object value)
            {
                listControl.Strings = (string[])value;
                return;
            }

            public override object GetValue()
            {
                return listControl.Strings;
            }

            public override bool SupportsType(System.Type type)
            {
                return type == typeof(string[]);
            }

            public override bool OwnsControl(object control)
            {
                return listControl == control;
            }
        }

        public class TrackBarBinding : BindingBase
        {
            System.Windows.Forms.TrackBar trackBar;

            public TrackBarBinding(string name, System.Windows.Forms.TrackBar tb)
                : base(name)
            {
                trackBar = tb;
                return;
            }

            public override void SetValue(object value)
            {
                trackBar.Value = (int)value;
                return;
            }

            public override object GetValue()
            {
                return trackBar.Value;
            }

            public override bool SupportsType(System.Type type)
            {
                return type == typeof(int);
            }

            public override bool OwnsControl(object control)
            {
                return trackBar == control;
            }
        }

        public abstract class NumericRangeBinding : BindingBase
        {
            int divisor;
            System.Windows.Forms.NumericUpDown minUpDown;
            System.Windows.Forms.NumericUpDown maxUpDown;

            public NumericRangeBinding(string name, System.Windows.Forms.NumericUpDown min, System.Windows.Forms.NumericUpDown max)
                : this(name, min, max, 1)
            {
                return;
            }

            public NumericRangeBinding(string name, System.Windows.Forms.NumericUpDown min, System.Windows.Forms.NumericUpDown ud, int div)
                : base(name)
            {
                minUpDown = min;
                maxUpDown = ud;
                divisor = div;
            }
        }

        public class ComboBoxBinding<T> : BindingBase
        {
            System.Windows.Forms.ComboBox comboBox;

            public ComboBoxBinding(string name, System.Windows.Forms.ComboBox cb, T[] vals, string[] disps)
                : base(name)
            {
                if (disps.Length != vals.Length)
                    throw new System.Exception();
                comboBox = cb;
                comboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
                comboBox.Items.Clear();
                for (int i = 0; i < vals.Length; i++)
                    comboBox.Items.Add(new ComboItem(vals[i], disps[i]));
                return;
            }

            public override void SetValue(object value)
            {
                foreach (object o in comboBox.Items)
                {
                    ComboItem item = (ComboItem)o;
                    T itemValue = item.Value;
                    if (itemValue.Equals(value))
                    {
                        comboBox.SelectedItem = item;
                        return;
                    }
                }
                throw new System.Exception();
            }

            public override object GetValue()
            {
                if (comboBox.SelectedItem != null)
                    return ((ComboItem)comboBox.SelectedItem).Value;
                throw new System.Exception();
            }

            public override bool SupportsType(System.Type type)
            {
                return type == typeof(T);
            }

            public override bool OwnsControl(object control)
            {
                return comboBox == control;
            }

            internal class ComboItem
            {
                public readonly T Value;
                public readonly string Text;

                public ComboItem(T value, string text)
                {
                    Value = value;
                    Text = text;
                    return;
                }

                public override string ToString()
                {
                    return Text;
                }
            }
        }

        class BindingEntry
        {
            public readonly BindingBase Binding;
            public readonly bool TrackChanges;

            public BindingEntry(BindingBase binding, bool trackChanges)
            {
                Binding = binding;
                TrackChanges = trackChanges;
                return;
            }
        }

        bool changed;
        System.Type targetType;
        System.Collections.Generic.List<BindingEntry> entries = new System.Collections.Generic.List<BindingEntry>();

        public SettingsBinder2(System.Type type)
        {
            targetType = type;
            entries = new System.Collections.Generic.List<BindingEntry>();
            return;
        }

        public void Load(object target)
        {
            if (target.GetType() != targetType)
                throw new System.Exception();
            changed = false;
            BindingBase binding;
            System.Reflection.MemberInfo member;
            foreach (BindingEntry entry in entries)
            {
                binding = entry.Binding;
                if (binding.Enabled)
                {
                    member = GetMember(binding.Key);
                    if (entry.TrackChanges && !GetMemberValue(member, target).Equals(binding.GetValue()))
                    {
                        changed = true;
                    }
                    SetMemberValue(binding.GetValue(), GetMember(binding.Key), target);
                }
            }
            return;
        }
    }
}

namespace Model
{
    class AppSettings
    {
        [Settings3.Setting("TotalConnectionCount")]
        public int TotalConnectionCount;
        [Settings3.Setting("LoadLimiter", 1024)]
        public volatile int LoadLimit;
        [Settings3.Setting("DisappeCountMax")]
        public int DisappearCountMax;
        [Settings3.Setting("DefaultBrowser")]
        public bool UseDefaultBrowser;
        [Settings3.Setting("BrowserPath")]
        public string BrowserPath;
        [Settings3.Setting("DefaultImageViewer")]
        public bool UseDefaultImageViewer;
        [Settings3.Setting("BrowserImageViewerPath")]
        public string BrowserImageViewerPath;
        [Settings3.Setting("ThumbnailPageCount")]
        public int ThumbnailPageCount;
        [Settings3.Setting("ThumbnailSize")]
        public int ThumbnailSize;
        [Settings3.Setting("ToolBarTextVisible")]
        public bool ToolBarTextVisible;
        [Settings3.Setting("ItemRefreashInterval")]
        public int ItemRefreshInterval;
        [Settings3.Setting("StatusRefreashInterval")]
        public int StatusRefreshInterval;
        [Settings3.Setting("PreviewMouseClickMenu")]
        public bool PreviewMouseClickMenu;
        [Settings3.Setting("SlideShowInterval")]
        public int SlideShowInterval;
        [Settings3.Setting("CompleteSoundFile")]
        public string CompleteSoundFile;
        [Settings3.Setting("ConnectionAutoBalanser")]
        public bool ConnectionAutoBalancer;
        [Settings3.Setting("DeleteToGarbagebox", true)]
        public bool DeleteToGarbageBox;
        [Settings3.Setting("DeleteWithoutSaveFolder", true)]
        public bool DeleteWithoutSaveFolder;
        [Settings3.Setting("ShowListWithoutQueue", false)]
        public bool ShowListWithoutQueue;
        [Settings3.Setting("DataPriorityOnCount", 200)]
        public int DataPriorityOnCount;
        [Settings3.Setting("InTasktryEnable")]
        public bool InTaskTryEnable;
        [Settings3.Setting("AutoSaveFileCount", 200)]
        public int AutoSaveFileCount;
        [Settings3.Setting("GetFileSaveType")]
        public ExportKind GetFileSaveType;
        Settings3.SettingsBinder store;

        public event System.EventHandler Changed;

        void OnChanged(System.EventArgs e)
        {
            if (Changed != null)
                Changed.Invoke(this, e);
            return;
        }

        public AppSettings(Settings3.SettingsBinder binder)
        {
            TotalConnectionCount = 10;
            DisappearCountMax = 5;
            UseDefaultBrowser = true;
            BrowserPath = string.Empty;
            UseDefaultImageViewer = true;
            BrowserImageViewerPath = string.Empty;
            this.ThumbnailPageCount = 500;
            ThumbnailSize = 90;
            ToolBarTextVisible = true;
            ItemRefreshInterval = 1000;
            StatusRefreshInterval = 1000;
            PreviewMouseClickMenu = true;
            SlideShowInterval = 3000;
            CompleteSoundFile = GetDefaultSoundFile();
            ConnectionAutoBalancer = false;
            DeleteToGarbageBox = true;
            DeleteWithoutSaveFolder = true;
            ShowListWithoutQueue = false;
            DataPriorityOnCount = 200;
            InTaskTryEnable = true;
            AutoSaveFileCount = 200;
            GetFileSaveType = ExportKind.Text;
            store = binder;
            Load();
            return;
        }

        public void Load()
        {
            store.LoadObject(this, "System");
            return;
        }

        public void Save()
        {
            store.SaveObject(this, "System");
            OnChanged(System.EventArgs.Empty);
            return;
        }

        string GetDefaultSoundFile()
        {
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("AppEvents\\Schemes\\Apps\\.Default\\MailBeep\\.Current", false);
            if (key == null)
                return null;
            string result = (string)key.GetValue("");
            key.Close();
            return result;
        }
    }
}

namespace Core
{
    class AppContext
    {
        public static readonly Model.AppSettings Settings;
        public static readonly Model.HttpSettings Connections;
        public static readonly Settings3.SettingsBinder AppSettingsStore;
        public static readonly Settings3.SettingsBinder WindowStore;
        public static readonly System.DateTime IniWriteTime;

        static AppContext()
        {
            string path = System.IO.Path.Combine(AppPaths.AppDataFolder.FullName, System.Windows.Forms.Application.ProductName + ".ini");
            IniWriteTime = GetWriteTime(path);
            AppSettingsStore = new Settings3.IniFile(path);
            path = System.IO.Path.Combine(AppPaths.AppDataFolder.FullName, "window.ini");
            WindowStore = new Settings3.IniFile(path);
            WindowStore.AddSection<Settings3.WindowLayout>();
            WindowStore.AddSection<Settings3.DownloadSettingsSection>();
            Settings = new Model.AppSettings(AppSettingsStore);
            Connections = new Model.HttpSettings(AppSettingsStore);
            return;
        }

        static System.DateTime GetWriteTime(string path)
        {
            if (System.IO.File.Exists(path) == false)
                return System.DateTime.Now;
            return System.IO.File.GetLastWriteTime(path);
        }

        public static void SaveAll()
        {
            Settings.Save();
            Connections.ReleaseConnection();
            return;
        }
    }
}

namespace Views2
{
    partial class FindConditionEditor : System.Windows.Forms.UserControl
    {
        private System.ComponentModel.IContainer components;

        System.Windows.Forms.Button button1;
        System.Windows.Forms.Button button2;
        System.Windows.Forms.Button button3;
        System.Windows.Forms.Label label1;
        System.Windows.Forms.DataGridView conditionGrid;
        System.Windows.Forms.DataGridViewComboBoxColumn typeColumn;
        System.Windows.Forms.DataGridViewTextBoxColumn textColumn;
        bool modified;
        Model.FindConditions conditions;

        protected override void Dispose(bool disposing)
        {
            if (disposing == true && components != null)
                components.Dispose();
            base.Dispose(disposing);
            return;
        }

        public FindConditionEditor()
        {
            InitializeComponent();
            InitTypeColumn();
            modified = false;
            return;
        }

        void ShowConditions()
        {
            conditionGrid.Rows.Clear();
            foreach (Model.ParserBase parser in conditions.Entries)
            {
                conditionGrid.Rows.Add((int)parser.Kind, parser.Pattern);
            }
            return;
        }

        void InitTypeColumn()
        {
            System.Data.DataTable table = new System.Data.DataTable("FindTypeTable");
            table.Columns.Add("Display", typeof(string));
            table.Columns.Add("Value", typeof(int));
            table.Rows.Add("拡張子一致", 0);
            table.Rows.Add("部分一致(File)", 1);
            table.Rows.Add("部分一致(URL)", 2);
            table.Rows.Add("正規表現", 3);
            typeColumn.DataSource = table;
            typeColumn.ValueMember = "Value";
            typeColumn.DisplayMember = "Display";
            return;
        }

        void OnDeleteClick(object sender, System.EventArgs e)
        {
            if (conditionGrid.SelectedCells.Count == 0)
                return;
            var dr = System.Windows.Forms.MessageBox.Show((System.Windows.Forms.IWin32Window)this.TopLevelControl, "この一致条件を削除します。\r\nよろしいですか？", "削除の確認", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Question);
            if (dr != System.Windows.Forms.DialogResult.OK)
                return;
            conditionGrid.Rows.RemoveAt(conditionGrid.SelectedCells[0].RowIndex);
            return;
        }

        void OnEditClick(object sender, System.EventArgs e)
        {
            if (conditionGrid.SelectedCells.Count == 0)
                return;
            if (conditionGrid.SelectedCells[0] is System.Windows.Forms.DataGridViewTextBoxCell)
                conditionGrid.BeginEdit(true);
            return;
        }

        void OnGridDoubleClick(object sender, System.EventArgs e)
        {
            if (conditionGrid.SelectedCells.Count == 0)
                return;
            if (conditionGrid.SelectedCells[0] is System.Windows.Forms.DataGridViewTextBoxCell)
                conditionGrid.BeginEdit(true);
            return;
        }

        void OnCellValueChanged(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
        {
            modified = true;
            return;
        }
    }
}

namespace Model
{
    class FindConditions
    {
        [Settings3.Setting("FindString")]
        public string[] FindStrings;
        FilterKind[] types;
        System.Collections.Generic.List<ParserBase> parsers;

        [Settings3.Setting("FindType")]
        public int[] FindTypes
        {
            get
            {
                System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
                foreach (FilterKind kind in types)
                {
                    list.Add((int)kind);
                }
                return list.ToArray();
            }

            set
            {
                System.Collections.Generic.List<FilterKind> list = new System.Collections.Generic.List<FilterKind>();
                foreach (int kind in value)
                {
                    list.Add((FilterKind)kind);
                }
                types = list.ToArray();
            }
        }

        public ParserBase[] Entries
        {
            get
            {
                return parsers.ToArray();
            }

            set
            {
                parsers.Clear();
                if (value == null)
                    return;
                foreach (ParserBase parser in value)
                {
                    parsers.Add(parser);
                }
                return;
            }
        }

        public FindConditions()
        {
            FindStrings = new string[0];
            types = new FilterKind[0];
            parsers = new System.Collections.Generic.List<ParserBase>();
            return;
        }

        public void LoadFromStore(Settings3.SettingsBinder store, string[] args)
        {
            int i;
            if (args.Length != 0)
            {
                FindStrings = new string[] {string.Join(";", args)};
                types = new FilterKind[1];
            }
            else
            {
                store.LoadObject(this, "Find");
            }
            parsers = new System.Collections.Generic.List<ParserBase>();
            for (i = 0; i < FindStrings.Length && i < types.Length; i++)
                parsers.Add(ParserBase.Create(FindStrings[i], types[i]));
            return;
        }

        public void SaveToStore(Settings3.SettingsBinder store)
        {
            FindStrings = new string[parsers.Count];
            types = new FilterKind[parsers.Count];
            for (int i = 0; i < parsers.Count; i++)
            {
                FindStrings[i] = parsers[i].Pattern;
                types[i] = parsers[i].Kind;
            }
            store.SaveObject(this, "Find");
            return;
        }

        public void CopyFrom(FindConditions source)
        {
            parsers = new System.Collections.Generic.List<ParserBase>();
            foreach (ParserBase parser in source.parsers)
            {
                parsers.Add(ParserBase.Create(parser.Pattern, parser.Kind));
            }
            return;
        }

        public bool Matches(Urls.UrlInfo url)
        {
            if (parsers.Count == 0)
                return false;
            foreach (ParserBase parser in parsers)
            {
                if (parser.IsMatch(url) == false)
                    return false;
            }
            return true;
        }
    }
}

namespace App.Settings2
{
    class SettingsMenuItem : System.Windows.Forms.ToolStripMenuItem, MenuIcons.IMenuBuilder
    {
        IconMenuItem settingsItem;

        [System.ComponentModel.Browsable(false)]
        public System.Windows.Forms.ToolStripItem[] ChildItems
        {
            get
            {
                System.Windows.Forms.ToolStripItem[] items = new System.Windows.Forms.ToolStripItem[] {((MenuIcons.ButtonMenuItem)settingsItem).ToolItem};
                return items;
            }
        }

        public event System.EventHandler Selected;

        void OnSelected(System.EventArgs e)
        {
            if (Selected != null)
                Selected.Invoke(this, e);
            return;
        }

        public SettingsMenuItem()
        {
            InitializeItems();
            return;
        }

        void InitializeItems()
        {
            settingsItem = new IconMenuItem("設定(&S)", Icons2.IconCatalog.MenuIcon.Settings);
            settingsItem.Click += OnSettingsClick;
            System.Windows.Forms.ToolStripItemCollection items = this.DropDownItems;
            items.AddRange(new System.Windows.Forms.ToolStripItem[] {settingsItem});
            return;
        }

        void OnSettingsClick(object sender, System.EventArgs e)
        {
            OnSelected(System.EventArgs.Empty);
            return;
        }
    }
}

namespace Models
{
    partial class ScheduleTimer
    {
        class ScheduleEntry : System.IComparable<ScheduleEntry>
        {
            public readonly DownloadManager Connection;
            public readonly System.DateTime Time;
            public readonly bool isRepeating;

            public ScheduleEntry(DownloadManager connection, System.TimeSpan timeOfDay)
            {
                Connection = connection;
                Time = System.DateTime.Today + timeOfDay;
                if (Time < System.DateTime.Now)
                    Time = Time.AddDays(1);
                isRepeating = true;
                return;
            }

            public ScheduleEntry(DownloadManager connection, System.DateTime time)
            {
                Connection = connection;
                Time = time;
                isRepeating = true;
                return;
            }

            public ScheduleEntry(DownloadManager connection)
            {
                Connection = connection;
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

        public void Schedule(DownloadManager connection, System.TimeSpan[] times, bool now)
        {
            ScheduleEntry entry;
            for (int index = entries.Count - 1; 0 <= index; index--)
            {
                entry = entries[index];
                if (entry.Connection == connection)
                    entries.RemoveAt(index);
            }
            if (now == true)
                entries.Add(new ScheduleEntry(connection));
            foreach (System.TimeSpan time in times)
            {
                entries.Add(new ScheduleEntry(connection, time));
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
    partial class ConnectionManager
    {
        Queues.SynchronizedList<DownloadManager> active;
        System.Threading.Thread loopThread;
        int count;
        volatile bool stopped;
        ScheduleTimer scheduler;

        public bool IsStopped
        {
            get
            {
                return stopped;
            }
        }

        public ScheduleTimer Scheduler
        {
            get
            {
                return scheduler;
            }
        }

        public ConnectionManager()
        {
            active = new Queues.SynchronizedList<DownloadManager>(new System.Collections.Generic.List<DownloadManager>());
            scheduler = new ScheduleTimer(this);
            return;
        }

        public bool IsConnected(DownloadManager manager)
        {
            return active.Contains(manager);
        }

        void StopAll()
        {
            object syncRoot;
            System.Threading.Monitor.Enter(syncRoot = active.SyncRoot);
            try
            {
                foreach (DownloadManager manager in active)
                {
                    manager.ResumeAll();
                }
                active.Clear();
            }
            finally
            {
                System.Threading.Monitor.Exit(syncRoot);
            }
            return;
        }

        public void DisconnectAll(DownloadManager[] managers)
        {
            object syncRoot;
            foreach (DownloadManager manager in managers)
            {
                if (active.Contains(manager) == true)
                {
                    System.Threading.Monitor.Enter(syncRoot = active.SyncRoot);
                    try
                    {
                        active.Remove(manager);
                        manager.ResumeAll();
                    }
                    finally
                    {
                        System.Threading.Monitor.Exit(syncRoot);
                    }
                }
            }
            return;
        }

        public void Disconnect(DownloadManager manager)
        {
            DownloadManager[] managers = new DownloadManager[] {manager};
            DisconnectAll(managers);
            return;
        }

        public void ConnectAll(DownloadManager[] managers)
        {
            if (active.Count == 0)
                Throughput.SpeedMeter.Instance.ResetAverage();
            object syncRoot;
            System.Threading.Monitor.Enter(syncRoot = active.SyncRoot);
            try
            {
                foreach (DownloadManager manager in managers)
                {
                    if (active.Contains(manager) == false)
                    {
                        active.Add(manager);
                        manager.PauseAll();
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(syncRoot);
            }
            return;
        }

        public void Connect(DownloadManager manager)
        {
            DownloadManager[] managers = new DownloadManager[] {manager};
            ConnectAll(managers);
            return;
        }

        public void Stop()
        {
            stopped = true;
            bool finished = loopThread.Join(5000);
            if (finished == false)
                loopThread.Abort();
            StopAll();
            return;
        }

        public void Start()
        {
            stopped = false;
            loopThread = new System.Threading.Thread(Core.ThreadStartHelper.WrapStart(ConnectionLoop));
            loopThread.Name = "NewConnection Loop";
            loopThread.Start();
            return;
        }
    }
}

namespace Models
{
    partial class ItemCache
    {
        readonly System.Collections.Generic.Dictionary<string, QueueEntry> items;
        readonly Model.NodeSettings nodeSettings;
        int tickCount;
        readonly Serialization.IListWriter writer;
        readonly Model.ExportKind exportKind;

        public void Tick()
        {
            tickCount++;
            if (Core.AppContext.Settings.AutoSaveFileCount != 0 && Core.AppContext.Settings.AutoSaveFileCount <= tickCount)
            {
                SaveList(false);
                tickCount = 0;
            }
            return;
        }

        public ItemCache(Model.NodeSettings settings)
        {
            exportKind = Core.AppContext.Settings.GetFileSaveType;
            writer = Serialization.FileTypeRegistry.CreateWriter(exportKind);
            items = new System.Collections.Generic.Dictionary<string, QueueEntry>(10000);
            nodeSettings = settings;
            LoadList();
            tickCount = 0;
            return;
        }

        public QueueEntry[] GetItemsForFiles(System.IO.FileInfo[] files)
        {
            System.Collections.Generic.List<QueueEntry> result = new System.Collections.Generic.List<QueueEntry>();
            System.Collections.Generic.Dictionary<string, QueueEntry> byPath = new System.Collections.Generic.Dictionary<string, QueueEntry>();
            foreach (QueueEntry entry in items.Values)
            {
                if (entry.SavedFile != null)
                {
                    if (entry.SavedFile.Exists == false)
                    {
                        entry.SavedFile = null;
                    }
                    else
                    {
                        if (entry.Selected == false)
                        {
                            byPath.Add(entry.SavedFile.FullName.ToLower(), entry);
                        }
                    }
                }
            }
            QueueEntry found;
            foreach (System.IO.FileInfo file in files)
            {
                found = null;
                if (byPath.TryGetValue(file.FullName.ToLower(), out found) == true)
                {
                    result.Add(found);
                }
            }
            return result.ToArray();
        }

        public bool GetOrAdd(Urls.UrlInfo url, out QueueEntry entry)
        {
            bool result;
            System.Threading.Monitor.Enter(items);
            try
            {
                items.TryGetValue(url.Key, out entry);
                if (entry != null)
                {
                    result = true;
                    entry.ResetAttempts();
                }
                else
                {
                    result = false;
                    entry = new QueueEntry(url);
                    items.Add(entry.Source.Key, entry);
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(items);
            }
            return result;
        }

        public void RemoveCompleted()
        {
            System.Collections.Generic.List<QueueEntry> list;
            System.Threading.Monitor.Enter(items);
            try
            {
                list = new System.Collections.Generic.List<QueueEntry>(items.Values);
                foreach (QueueEntry entry in list)
                {
                    if (entry.Kind == QueueEntry.EntryKind.Completed)
                        items.Remove(entry.Source.Key);
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(items);
            }
            return;
        }

        public void UpdateItems(UrlEntry2[] entries)
        {
            System.Threading.Monitor.Enter(items);
            try
            {
                foreach (UrlEntry2 entry in entries)
                {
                    if (items.ContainsKey(entry.Entry.Source.Key) == true)
                        items.Remove(entry.Entry.Source.Key);
                    items.Add(entry.Entry.Source.Key, entry.Entry);
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(items);
            }
            return;
        }

        public QueueEntry[] Snapshot
        {
            get
            {
                System.Collections.Generic.List<QueueEntry> list;
                QueueEntry[] result;
                System.Threading.Monitor.Enter(items);
                try
                {
                    list = new System.Collections.Generic.List<QueueEntry>(items.Values);
                    result = list.ToArray();
                }
                finally
                {
                    System.Threading.Monitor.Exit(items);
                }
                return result;
            }
        }
    }
}
