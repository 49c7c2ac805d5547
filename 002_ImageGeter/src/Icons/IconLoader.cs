using System;
using System.Runtime.InteropServices;

namespace Icons
{
    class IconLoader
    {
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        private struct ShellFileInfo
        {
            public nint IconHandle;
            public int IconIndex;
            public int Attributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=260)]
            public string DisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=80)]
            public string TypeName;
        };

        [DllImport("shell32.dll")]
        private static extern
            nint SHGetFileInfo(
                string pszPath,
                uint dwFileAttributes,
                ref ShellFileInfo psfi,
                uint cbFileInfo,
                ShellIconFlags uFlags);
        
        [Flags]
        public enum ShellIconFlags : uint
        {
            Icon = 0x000000100,     // get icon
            AttributesFlag = 0x000000800,
            SysIconIndex = 0x000004000,
            LargeIcon = 0x000000000,     // get large icon
            SmallIcon = 0x000000001,     // get small icon
            UseFileAttributes = 0x000000010,
        };

        [DllImport("User32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool DestroyIcon(IntPtr handle);

        public static System.Drawing.Icon GetSmallIcon(string e)
        {
            IconLoader.ShellIconFlags x = ShellIconFlags.SysIconIndex | ShellIconFlags.Icon | ShellIconFlags.UseFileAttributes | ShellIconFlags.SmallIcon;
            return IconLoader.GetIcon(e, x);
        }

        public static System.Drawing.Icon GetLargeIcon(string e)
        {
            IconLoader.ShellIconFlags x = ShellIconFlags.SysIconIndex | ShellIconFlags.Icon | ShellIconFlags.UseFileAttributes;
            return IconLoader.GetIcon(e, x);
        }

        public static System.Drawing.Icon GetSmallIconAt(IconLoader.IconKind e)
        {
            string x = IconLoader.GetIconLocation(e);
            string[] y = x.Split(new char[] { ',' });
            IconExtractor z = new IconExtractor(y[0].Trim());

            return z.GetIcon((int.Parse(y[1].Trim())));
        }

        public static System.Drawing.Icon GetLargeIconAt(IconLoader.IconKind e)
        {
            string x = IconLoader.GetIconLocation(e);
            string[] y = x.Split(new char[] { ',' });
            IconExtractor z = new IconExtractor(y[0].Trim());

            return z.GetLargeIcon(int.Parse(y[1].Trim()));
        }

        private static System.Drawing.Icon GetIcon(
            string e,
            IconLoader.ShellIconFlags x
            )
        {
            IconLoader.ShellFileInfo hs = new IconLoader.ShellFileInfo();
            IconLoader.SHGetFileInfo("*." + e, 0, ref hs, (uint)Marshal.SizeOf(hs), x);
            System.Drawing.Icon ks = (System.Drawing.Icon)System.Drawing.Icon.FromHandle(hs.IconHandle).Clone();
            IconLoader.DestroyIcon(hs.IconHandle);
            return ks;
        }

        public enum IconKind
        {
            AudioCd,
            Briefcase,
            Directory,
            Folder,
            FolderOpen,
            Drive,
            ShellIcon86,
        };

        private static string GetIconLocation(IconLoader.IconKind e)
        {
            string x;
            switch (e)
            {
                case IconKind.AudioCd:
                    x = "HKEY_CLASSES_ROOT\\AudioCD\\DefaultIcon\\";
                    break;
                case IconKind.Briefcase:
                    x = "HKEY_CLASSES_ROOT\\Briefcase\\DefaultIcon\\";
                    break;                    
                case IconKind.Directory:
                    x = "HKEY_CLASSES_ROOT\\Directory\\DefaultIcon\\";
                    break;
                case IconKind.Folder:
                    x = "HKEY_CLASSES_ROOT\\Folder\\DefaultIcon\\";
                    break;
                case IconKind.FolderOpen:
                    x = "HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Explorer\\Shell Icons\\4";
                    break;
                case IconKind.Drive:
                    x = "HKEY_CLASSES_ROOT\\Drive\\DefaultIcon\\";
                    break;
                case IconKind.ShellIcon86:
                    x = "HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Explorer\\Shell Icons\\86";
                    break;
                default:
                    return null;
            }

            Microsoft.Win32.RegistryKey y=null;

            switch (x.Substring(0, x.IndexOf('\\')))
            {
                case "HKEY_CLASSES_ROOT":
                    y = Microsoft.Win32.Registry.ClassesRoot; break;
                case "HKEY_LOCAL_MACHINE":
                    y = Microsoft.Win32.Registry.LocalMachine; break;
            }

            if (y == null) return null;
            string subKey;
            string valueName;

            subKey = x.Substring((x.IndexOf('\\') + 1));
            valueName = subKey.Substring(subKey.LastIndexOf('\\') + 1);
            subKey = subKey.Substring(0, subKey.LastIndexOf('\\'));

            Microsoft.Win32.RegistryKey z = y.OpenSubKey(subKey);
            if (z != null)
            {
                object rsk = y.OpenSubKey(subKey).GetValue(valueName);

                if (rsk is string)
                {
                    return (string)rsk;
                }
            }
            return IconLoader.GetDefaultIconLocation(e);
        }

        private static string GetDefaultIconLocation(IconLoader.IconKind e)
        {
            IconLoader.IconKind x = e;
            string y;

            switch (x)
            {
                case IconKind.FolderOpen:
                    y = "%SystemRoot%\\System32\\shell32.dll,4";
                    break;
                case IconKind.ShellIcon86:
                    y = "%SystemRoot%\\System32\\shell32.dll,86";
                    break;
                default:
                    y = null;
                    break;
            }
            return y;
        }

    } // class IconLoader
}
