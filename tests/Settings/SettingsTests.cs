using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Binding;
using Model;
using Settings3;
using Xunit;

namespace Tests.Settings
{
    public class SettingsTests : IDisposable
    {
        readonly string _File = Path.GetTempFileName();

        public void Dispose() => File.Delete(_File);

        class Codec : ITextCodec
        {
            public string Encode(string text) => Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(text));
            public string Decode(string text) => System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(text));
        }

        class Sample
        {
            [Setting("Urls")] public string[] Urls = new string[0];
            [Setting("Mode")] public ScanMode Mode = ScanMode.NoSave;
            [Setting("MinSize")] public Size MinSize = new Size(100, 100);
            [Setting("Times")] public TimeSpan[] Times = new TimeSpan[0];
            [Setting("Ratio", 4.0)] public double Ratio = 4.0;
            [Setting("Password"), Encrypted(true)] public string Password = "";
        }

        class Modes
        {
            [Setting("Mode")] public ScanMode Mode = ScanMode.Overwrite;
            [Setting("Hint", "既定"), Encrypted(true)] public string Hint = "既定";
        }

        [Fact]
        public void ZeroEnumWithoutDefaultIsKept()
        {
            var ini = new IniFile(_File);
            ini.SaveObject(new Modes { Mode = ScanMode.NoSave }, "m");
            Assert.Equal(ScanMode.NoSave, ((Modes)ini.LoadObject(new Modes(), "m")).Mode);
        }

        [Fact]
        public void EncryptedMemberNotYetStoredGetsItsDefault()
        {
            var ini = new IniFile(_File) { Transform = new Codec() };
            Assert.Equal("既定", ((Modes)ini.LoadObject(new Modes(), "m")).Hint);
        }

        [Fact]
        public void BinderLoadsIntoAMemberHoldingNull()
        {
            var binder = new SettingsBinder2(typeof(Sample));
            binder.Add(new SettingsBinder2.TextBoxBinding("Password", new TextBox { Text = "pw" }), true);
            var sample = new Sample { Password = null };
            binder.Load(sample);
            Assert.True(binder.Changed);
            Assert.Equal("pw", sample.Password);
        }

        [Fact]
        public void AppSettingsAreSavedAndReadBackWithoutDefaults()
        {
            var settings = new AppSettings(new IniFile(_File));
            bool changed = false;
            settings.Changed += delegate { changed = true; };
            settings.MaxConnections = 3;
            settings.BandwidthLimit = 50;
            settings.AltBrowserPath = "/opt/ブラウザ";
            settings.HideFinished = true;
            settings.Save();
            Assert.True(changed);
            Assert.Contains("LoadLimiter=50", File.ReadAllText(_File));
            var again = new AppSettings(new IniFile(_File));
            Assert.Equal(3, again.MaxConnections);
            Assert.Equal(50, again.BandwidthLimit);
            Assert.Equal("/opt/ブラウザ", again.AltBrowserPath);
            Assert.True(again.HideFinished);
            again.BandwidthLimit = 1024;
            again.Save();
            string text = File.ReadAllText(_File);
            Assert.DoesNotContain("LoadLimiter", text);
            Assert.DoesNotContain("AutoSaveFileCount", text);
            Assert.Contains("TotalConnectionCount=3", text);
            Assert.Equal("/opt/ブラウザ", new AppSettings(new IniFile(_File)).AltBrowserPath);
        }

        [Fact]
        public void ObjectsKeepArraysEnumsSizesTimesAndEncryptedMembers()
        {
            var ini = new IniFile(_File) { Transform = new Codec() };
            ini.AddHandlers<DownloadSettingsSection>();
            var sample = new Sample { Urls = new[] { "http://a/", "http://b/" }, Mode = ScanMode.Overwrite, MinSize = new Size(33, 44), Times = new[] { TimeSpan.FromHours(1.5), TimeSpan.FromMinutes(5) }, Password = "秘密" };
            ini.SaveObject(sample, "Site");
            string text = File.ReadAllText(_File);
            Assert.Contains("[Site_Urls]", text);
            Assert.Contains("DataCount=2", text);
            Assert.Contains("Mode=2", text);
            Assert.DoesNotContain("Ratio", text);
            Assert.DoesNotContain("秘密", text);
            var read = (Sample)ini.LoadObject(new Sample(), "Site");
            Assert.Equal(sample.Urls, read.Urls);
            Assert.Equal(ScanMode.Overwrite, read.Mode);
            Assert.Equal(new Size(33, 44), read.MinSize);
            Assert.Equal(sample.Times, read.Times);
            Assert.Equal(4.0, read.Ratio);
            Assert.Equal("秘密", read.Password);
        }

        [Fact]
        public void SiteSettingsAreKeptInTheSiteFolder()
        {
            var site = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
            var settings = new DownloadSettings("site", false);
            settings.LoadFrom(site);
            Assert.Equal("jpg;jpeg", Assert.Single(settings.FindSettings.Entries).Pattern);
            settings.SiteUrl = new[] { "http://127.0.0.1/a/", "http://127.0.0.1/b/" };
            settings.NoDownLoadStrings = new string[0];
            settings.FileUpdateType = ScanMode.Overwrite;
            settings.FolderPreservationType = LayoutKind.LiteralDelivery;
            settings.MinSize = new Size(33, 44);
            settings.AutoStartTimeList = new[] { TimeSpan.FromHours(1.5), TimeSpan.FromMinutes(5) };
            settings.BannerRaito = 2.5f;
            settings.FindSettings.Entries = new[] { ParserBase.Create("png;gif", FilterKind.Exact) };
            settings.ProxySettings.Mode = ImageFormat.Open;
            settings.ProxySettings.Host = "127.0.0.1:8080";
            settings.SaveTo(site);
            var read = new DownloadSettings("site", false);
            read.LoadFrom(site);
            Assert.Equal(settings.SiteUrl, read.SiteUrl);
            Assert.Empty(read.NoDownLoadStrings);
            Assert.Equal(ScanMode.Overwrite, read.FileUpdateType);
            Assert.Equal(LayoutKind.LiteralDelivery, read.FolderPreservationType);
            Assert.Equal(new Size(33, 44), read.MinSize);
            Assert.Equal(settings.AutoStartTimeList, read.AutoStartTimeList);
            Assert.Equal(2.5f, read.BannerRaito);
            Assert.Equal("png;gif", Assert.Single(read.FindSettings.Entries).Pattern);
            Assert.Equal(ImageFormat.Open, read.ProxySettings.Mode);
            Assert.Equal("127.0.0.1:8080", read.ProxySettings.Host);
            Assert.IsType<Transfer.HostProxy>(read.ProxySettings.Proxy);
            site.Delete(true);
        }

        static Form NewForm()
        {
            var list = new ListView { Name = "urls", View = View.Details };
            list.Columns.Add("URL", 200);
            list.Columns.Add("Status", 60);
            var form = new Form { Name = "MainForm", StartPosition = FormStartPosition.Manual };
            form.Controls.Add(list);
            return form;
        }

        static ControlBinder NewBinder(string file, Form form)
        {
            var store = new IniFile(file);
            store.AddHandlers<WindowLayout>();
            var binder = new ControlBinder(store, "MainWindow");
            binder.Bind(form);
            binder.Bind(form.Controls[0]);
            return binder;
        }

        [Fact]
        public void ControlBinderKeepsFormBoundsAndColumnWidths()
        {
            using (var form = NewForm())
            {
                NewBinder(_File, form);
                form.Show();
                form.Bounds = new Rectangle(40, 50, 420, 300);
                ((ListView)form.Controls[0]).Columns[1].Width = 123;
                form.Close();
            }
            using (var form = NewForm())
            {
                bool loaded = false;
                NewBinder(_File, form).Loaded += delegate { loaded = true; };
                form.Show();
                Assert.True(loaded);
                Assert.Equal(new Rectangle(40, 50, 420, 300), form.Bounds);
                Assert.Equal(123, ((ListView)form.Controls[0]).Columns[1].Width);
                form.Close();
            }
        }
    }
}
