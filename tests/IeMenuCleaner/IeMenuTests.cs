using System.IO;
using System.Linq;
using Microsoft.Win32;
using Xunit;

namespace Tests.IeMenuCleaner
{
    public class IeMenuTests
    {
        const string MenuExt = @"Software\Microsoft\Internet Explorer\MenuExt\";

        static string[] MenuNames()
        {
            using (RegistryKey k = Registry.CurrentUser.OpenSubKey(MenuExt))
                return k == null ? new string[0] : k.GetSubKeyNames().Select(n => n.ToLower()).ToArray();
        }

        static void AddEntry(string name, string application)
        {
            using (RegistryKey k = Registry.CurrentUser.CreateSubKey(MenuExt + name))
                k.SetValue("ApplicationName", application);
        }

        [Fact]
        public void ClearMenuRemovesOnlyImageGetersEntries()
        {
            AddEntry("igtestmine", "ImageGeter");
            AddEntry("igtestother", "OtherApp");
            ImageGeter.IeMenu.FileCollection.ClearMenu();
            Assert.DoesNotContain("igtestmine", MenuNames());
            Assert.Contains("igtestother", MenuNames());
            Registry.CurrentUser.DeleteSubKey(MenuExt + "igtestother");
        }

        [Fact]
        public void InstallRegistersDefaultScriptsAndUninstallRemovesThem()
        {
            string folder = Path.GetDirectoryName(typeof(global::IeMenuCleaner.Installer1).Assembly.Location);
            string yes = Path.Combine(folder, "igtest_default.htm"), no = Path.Combine(folder, "igtest_extra.htm");
            File.WriteAllText(yes, "[status]\r\ntitle=igtestdefault\r\ncontexts=34\r\nflags=1\r\nComment=save\r\nDefault=true\r\n");
            File.WriteAllText(no, "[status]\r\ntitle=igtestextra\r\nDefault=false\r\n");
            try
            {
                var installer = new global::IeMenuCleaner.Installer1();
                installer.Install(new System.Collections.Hashtable());
                Assert.DoesNotContain("igtestextra", MenuNames());
                using (RegistryKey k = Registry.CurrentUser.OpenSubKey(MenuExt + "igtestdefault"))
                {
                    Assert.Equal(yes, k.GetValue(""));
                    Assert.Equal(34, k.GetValue("contexts"));
                    Assert.Equal(1, k.GetValue("Flags"));
                    Assert.Equal("ImageGeter", k.GetValue("ApplicationName"));
                }
                installer.Uninstall(null);
                Assert.DoesNotContain("igtestdefault", MenuNames());
            }
            finally
            {
                File.Delete(yes);
                File.Delete(no);
            }
        }
    }
}
