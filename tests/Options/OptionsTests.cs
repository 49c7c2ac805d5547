using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Core;
using Microsoft.Win32;
using Xunit;

namespace Tests.Options
{
    public class OptionsTests
    {
        const string MenuExt = @"Software\Microsoft\Internet Explorer\MenuExt\igtestoption";

        static T Field<T>(object owner, string name)
        {
            for (System.Type t = owner.GetType(); ; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
                if (f != null) return (T)f.GetValue(owner);
            }
        }

        static void ShowAndOk(App.Browser.BrowserSettingsForm form, System.Action<App.Browser.BrowserSettingsForm> change)
        {
            form.Show();
            Application.DoEvents();
            change(form);
            Field<Button>(form, "_OK").PerformClick();
            Assert.False(form.IsOpen);
        }

        [Fact]
        public void FormSavesAppSettingsAndPortableFlag()
        {
            string marker = Path.Combine(Path.GetDirectoryName(typeof(AppPaths).Assembly.Location), AppPaths.UserSettingFile);
            bool wasPortable = File.Exists(marker);
            int old = AppContext.Settings.MaxConnections;
            try
            {
                ShowAndOk(new App.Browser.BrowserSettingsForm(), f =>
                {
                    Assert.Equal(wasPortable, Field<RadioButton>(f, "_PortableSettingRadio").Checked);
                    Assert.Equal((decimal)old, Field<NumericUpDown>(f, "numericUpDown1").Value);
                    Field<NumericUpDown>(f, "numericUpDown1").Value = old % 200 + 7;
                    Field<RadioButton>(f, wasPortable ? "_StandardSettingRadio" : "_PortableSettingRadio").Checked = true;
                });
                var ini = new Settings3.IniFile(Path.Combine(AppPaths.AppDataFolder.FullName, "ImageGeter.ini")) { Prefix = "System" };
                Assert.Equal(old % 200 + 7, ini.readData("TotalConnectionCount", 0));
                Assert.Equal(old % 200 + 7, AppContext.Settings.MaxConnections);
                Assert.Equal(!wasPortable, File.Exists(marker));
                ShowAndOk(new App.Browser.BrowserSettingsForm(), f =>
                {
                    Assert.Equal(!wasPortable, Field<RadioButton>(f, "_PortableSettingRadio").Checked);
                    Field<RadioButton>(f, wasPortable ? "_PortableSettingRadio" : "_StandardSettingRadio").Checked = true;
                });
                Assert.Equal(wasPortable, File.Exists(marker));
            }
            finally
            {
                AppContext.Settings.MaxConnections = old;
                AppContext.Settings.Save();
                if (File.Exists(marker) != wasPortable)
                {
                    if (wasPortable) File.WriteAllText(marker, ""); else File.Delete(marker);
                }
            }
        }

        [Fact]
        public void MenuEntryListRegistersCheckedScriptAndRemovesUnchecked()
        {
            string script = Path.Combine(AppPaths.ScriptFolder.FullName, "igtestoption.htm");
            File.WriteAllText(script, "<!--\r\n[status]\r\ntitle=IgTestOption\r\ncontexts=34\r\nflags=1\r\nComment=save all\r\n-->\r\n");
            try
            {
                ListViewItem Load(MenuExtensionsUi.MenuEntryListControl c)
                {
                    c.LoadEntries();
                    return Field<ListView>(c, "list").Items.Cast<ListViewItem>().Single(i => i.Text == "IgTestOption");
                }
                var control = new MenuExtensionsUi.MenuEntryListControl();
                ListViewItem item = Load(control);
                Assert.Equal("save all", item.SubItems[1].Text);
                Assert.False(item.Checked);
                item.Checked = true;
                control.RegisterCheckedEntries();
                using (RegistryKey k = Registry.CurrentUser.OpenSubKey(MenuExt))
                {
                    Assert.Equal(new object[] { script, 34, 1, "ImageGeter" }, new[] { k.GetValue(""), k.GetValue("contexts"), k.GetValue("Flags"), k.GetValue("ApplicationName") });
                }
                control = new MenuExtensionsUi.MenuEntryListControl();
                item = Load(control); // Mono gives the key back as "igtestoption": still checked after a restart
                Assert.True(item.Checked);
                item.Checked = false;
                control.RegisterCheckedEntries();
                Assert.Null(Registry.CurrentUser.OpenSubKey(MenuExt));
            }
            finally
            {
                File.Delete(script);
            }
        }
    }
}
