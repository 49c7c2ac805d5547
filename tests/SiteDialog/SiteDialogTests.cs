using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using App.Browser;
using App.Controls;
using Model;
using Views;
using Xunit;

namespace Tests.SiteDialog
{
    public class SiteDialogTests : IDisposable
    {
        readonly DirectoryInfo _Dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "sd" + Guid.NewGuid().ToString("N")));

        public void Dispose() => _Dir.Delete(true);

        FolderNode Site()
        {
            FolderNode site = FolderNode.Load(_Dir).CreateChild("site");
            DownloadSettings d = site.Settings.Data;
            d.SiteUrl = new[] { "http://127.0.0.1/a/" };
            d.LinkCount = 3;
            d.UsesParentSetting_LinkCount = false;
            d.MinSize = new Size(120, 90);
            d.DataSizeMaxValue = 2048L * 1024L;
            d.FolderPreservationType = LayoutKind.SaveFolderUrlFolderFile;
            d.SavePathPatternType = 231;
            d.PageTitleOnSaveFolder = true;
            d.AutoStartTimeList = new[] { TimeSpan.FromHours(6) };
            d.ProxySettings.Host = "127.0.0.1:8080";
            d.ProxySettings.Mode = ImageFormat.Open;
            d.Authorizations.Add(new Scheduling.AuthorizationEntry { Site = "http://127.0.0.1/", UserName = "u", Password = "p" });
            return site;
        }

        internal static T Find<T>(Control owner, string name) where T : Control => (T)owner.Controls.Find(name, true).First();

        static object[] Values(object o) => o.GetType().GetFields().Where(f => f.IsDefined(typeof(global::Binding.SettingAttribute), false))
            .Select(f => f.GetValue(o) is Array a ? string.Join("|", a.Cast<object>()) : f.GetValue(o)).ToArray();

        internal static void Answer<T>(Action<T> action, Type owner = null) where T : Form
        {
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (o, e) =>
            {
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && (owner == null || f.GetType().DeclaringType == owner));
                if (form == null) return;
                timer.Stop();
                action(form);
            };
            timer.Start();
        }

        static void Ok(SiteSettingsPanel dialog)
        {
            dialog.Show();
            Application.DoEvents();
            Find<Button>(dialog, "_OK").PerformClick();
            Application.DoEvents();
        }

        [Fact]
        public void SiteSettingsGoIntoTheControlsAndBackUnchangedAndAChangeIsSaved()
        {
            FolderNode site = Site();
            DownloadSettings d = site.Settings.Data;
            object[] before = Values(d).Concat(Values(d.ProxySettings)).ToArray();
            SiteSettingsPanel dialog = new SiteSettingsPanel(site);
            Assert.Equal(3m, Find<NumericUpDown>(dialog, "_internalPageMaxLinkNum").Value);
            Assert.Equal(new[] { "http://127.0.0.1/a/" }, Find<StringListControl>(dialog, "siteUrlList").Strings);
            Assert.Equal("127.0.0.1:8080", Find<TextBox>(dialog, "proxyHostTxb").Text);
            Assert.True(Find<RadioButton>(dialog, "FolderPreservationTypeRadio1").Checked);
            Assert.False(Find<NumericUpDown>(dialog, "_FileSizeUpper").Enabled);
            Ok(dialog);
            Assert.True(dialog.Accepted);
            Assert.Equal(before, Values(d).Concat(Values(d.ProxySettings)).ToArray());
            Assert.Equal("u", d.Authorizations.Items.Single().UserName);

            dialog = new SiteSettingsPanel(site);
            Find<NumericUpDown>(dialog, "_internalPageMaxLinkNum").Value = 7;
            Find<CheckBox>(dialog, "usesParentSaveFile").Checked = false;
            Assert.True(Find<NumericUpDown>(dialog, "_FileSizeUpper").Enabled);
            Find<NumericUpDown>(dialog, "_FileSizeUpper").Value = 500;
            Find<Views2.FindConditionEditor>(dialog, "findConditionEditor").Conditions = new FindConditions { Entries = new[] { ParserBase.Create("png", FilterKind.Exact) } };
            Ok(dialog);
            DownloadSettings again = FolderNode.Load(_Dir).ChildNodes.Single().Settings.Data;
            Assert.Equal(7, again.LinkCount);
            Assert.Equal(500L * 1024L, again.DataSizeMaxValue);
            Assert.False(again.UsesParentSetting_SaveFile);
            Assert.Equal("127.0.0.1:8080", again.ProxySettings.Host);
            Assert.Equal("p", again.Authorizations.Items.Single().Password);
            Assert.Equal("png", Assert.Single(again.FindSettings.Entries).Pattern);
        }

        [Fact]
        public void InvalidUrlOrSavePathStopsOk()
        {
            SiteSettingsPanel dialog = new SiteSettingsPanel(Site());
            Find<StringListControl>(dialog, "siteUrlList").Strings = new[] { "127.0.0.1/no-scheme" };
            string message = null;
            Answer<Form>(f => { message = f.Controls.Cast<Control>().Select(c => c.Text).FirstOrDefault(t => t.Contains("URL")) ?? f.Text; f.Close(); }, typeof(MessageBox));
            Ok(dialog);
            Assert.False(dialog.Accepted);
            Assert.True(dialog.Visible);
            Assert.NotNull(message);
            Find<StringListControl>(dialog, "siteUrlList").Strings = new[] { "http://127.0.0.1/" };
            Find<TextBox>(dialog, "_ancestorFolderTxb").Text = "relative";
            Answer<Form>(f => f.Close(), typeof(MessageBox));
            Find<Button>(dialog, "_OK").PerformClick();
            Application.DoEvents();
            Assert.False(dialog.Accepted);
            dialog.Close();
        }

        [Fact]
        public void GoogleAndYahooPresetsFillUrlsAndLimits()
        {
            SiteSettingsPanel dialog = new SiteSettingsPanel(Site());
            dialog.Show();
            Answer<AdultFilterDialog>(f => { f.Controls.Find("_NewString", true)[0].Text = "猫"; Find<Button>(f, "_OK").PerformClick(); });
            Find<Button>(Find<Control>(dialog, "GooglePresetPanel"), "actionButton").PerformClick();
            string[] urls = Find<StringListControl>(dialog, "siteUrlList").Strings;
            Assert.Equal(50, urls.Length);
            Assert.StartsWith("http://www.google.co.jp/search?q=%E7%8C%AB&", urls[0]);
            Assert.Equal("猫", Find<TextBox>(dialog, "projNameTxb").Text);
            Assert.Equal(new object[] { 1m, 2m, true, 30m, 150m },
                new object[] { Find<NumericUpDown>(dialog, "_internalPageMaxLinkNum").Value, Find<NumericUpDown>(dialog, "outsideAnalisys_MaxLinkNum").Value,
                    Find<CheckBox>(dialog, "NoPageLink").Checked, Find<NumericUpDown>(dialog, "_FileSizeLower").Value, Find<NumericUpDown>(dialog, "limitsFileSpinner_width").Value });

            Answer<App.Controls.StringInputDialog>(f => { f.Controls.Find("_NewString", true)[0].Text = "dog"; Find<Button>(f, "_OK").PerformClick(); });
            Find<Button>(Find<Control>(dialog, "YahooPresetPanel"), "actionButton").PerformClick();
            urls = Find<StringListControl>(dialog, "siteUrlList").Strings;
            Assert.Equal("http://image.search.yahoo.co.jp/search?p=%64%6F%67&n=72&b=73&ty=all", urls[1]);
            Assert.Equal(new[] { "yahoo.co.jp" }, Find<StringListControl>(dialog, "_NoDownLoadUrl").Strings);
            Ok(dialog);
            DownloadSettings saved = FolderNode.Load(_Dir).ChildNodes.Single().Settings.Data;
            Assert.True(saved.YahooAnalyzer && !saved.GoogleAnalyzer);
            Assert.Equal(50, saved.SiteUrl.Length);
            Assert.Equal(30L * 1024L, saved.DataSizeMinValue);
        }

        [Fact]
        public void BrowserPresetTakesTheUrlOfABrowserWindowOnTheDesktop()
        {
            string desktop = Path.Combine(_Dir.FullName, "desktop.txt");
            File.WriteAllText(desktop, "# handle\tparent\tclass\ttext\n10\t0\tShell_TrayWnd\t\n20\t0\tSleipnir_Frame\tSleipnir - [ネコの写真]\n21\t20\tToolbar\t\n22\t21\tEdit\thttp://127.0.0.1:8080/cats/index.html\n");
            Environment.SetEnvironmentVariable("USER32_DESKTOP", desktop);
            try
            {
                SiteSettingsPanel dialog = new SiteSettingsPanel(Site());
                dialog.Show();
                Find<Button>(Find<Control>(dialog, "BrowserPresetPanel"), "actionButton").PerformClick();
                Assert.Equal(new[] { "http://127.0.0.1:8080/cats/index.html" }, Find<StringListControl>(dialog, "siteUrlList").Strings);
                Assert.Equal("ネコの写真", Find<TextBox>(dialog, "projNameTxb").Text);
                Assert.Equal(0m, Find<NumericUpDown>(dialog, "_internalPageMaxLinkNum").Value);
                dialog.Close();
            }
            finally
            {
                Environment.SetEnvironmentVariable("USER32_DESKTOP", null);
            }
        }
    }
}
