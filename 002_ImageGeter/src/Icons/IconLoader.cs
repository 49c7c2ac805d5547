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

        public static System.Drawing.Icon GetSmallIcon(string extension)
        {
            return IconLoader.GetIcon(extension, ShellIconFlags.SysIconIndex | ShellIconFlags.Icon | ShellIconFlags.UseFileAttributes | ShellIconFlags.SmallIcon);
        }

        public static System.Drawing.Icon GetLargeIcon(string extension)
        {
            return IconLoader.GetIcon(extension, ShellIconFlags.SysIconIndex | ShellIconFlags.Icon | ShellIconFlags.UseFileAttributes);
        }

        public static System.Drawing.Icon GetSmallIconAt(IconLoader.IconKind kind)
        {
            string location = IconLoader.GetIconLocation(kind);
            string[] parts = location.Split(new char[] { ',' });
            IconExtractor extractor = new IconExtractor(parts[0].Trim());

            return extractor.GetIcon((int.Parse(parts[1].Trim())));
        }

        public static System.Drawing.Icon GetLargeIconAt(IconLoader.IconKind kind)
        {
            string location = IconLoader.GetIconLocation(kind);
            string[] parts = location.Split(new char[] { ',' });
            IconExtractor extractor = new IconExtractor(parts[0].Trim());

            return extractor.GetLargeIcon(int.Parse(parts[1].Trim()));
        }

        private static System.Drawing.Icon GetIcon(
            string extension,
            IconLoader.ShellIconFlags flags
            )
        {
            IconLoader.ShellFileInfo info = new IconLoader.ShellFileInfo();
            IconLoader.SHGetFileInfo("*." + extension, 0, ref info, (uint)Marshal.SizeOf(info), flags);
            System.Drawing.Icon icon = (System.Drawing.Icon)System.Drawing.Icon.FromHandle(info.IconHandle).Clone();
            IconLoader.DestroyIcon(info.IconHandle);
            return icon;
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

        private static string GetIconLocation(IconLoader.IconKind kind)
        {
            string path;
            switch (kind)
            {
                case IconKind.AudioCd:
                    path = "HKEY_CLASSES_ROOT\\AudioCD\\DefaultIcon\\";
                    break;
                case IconKind.Briefcase:
                    path = "HKEY_CLASSES_ROOT\\Briefcase\\DefaultIcon\\";
                    break;                    
                case IconKind.Directory:
                    path = "HKEY_CLASSES_ROOT\\Directory\\DefaultIcon\\";
                    break;
                case IconKind.Folder:
                    path = "HKEY_CLASSES_ROOT\\Folder\\DefaultIcon\\";
                    break;
                case IconKind.FolderOpen:
                    path = "HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Explorer\\Shell Icons\\4";
                    break;
                case IconKind.Drive:
                    path = "HKEY_CLASSES_ROOT\\Drive\\DefaultIcon\\";
                    break;
                case IconKind.ShellIcon86:
                    path = "HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Explorer\\Shell Icons\\86";
                    break;
                default:
                    return null;
            }

            Microsoft.Win32.RegistryKey root=null;

            switch (path.Substring(0, path.IndexOf('\\')))
            {
                case "HKEY_CLASSES_ROOT":
                    root = Microsoft.Win32.Registry.ClassesRoot; break;
                case "HKEY_LOCAL_MACHINE":
                    root = Microsoft.Win32.Registry.LocalMachine; break;
            }

            if (root == null) return null;
            string subKey;
            string valueName;

            subKey = path.Substring((path.IndexOf('\\') + 1));
            valueName = subKey.Substring(subKey.LastIndexOf('\\') + 1);
            subKey = subKey.Substring(0, subKey.LastIndexOf('\\'));

            Microsoft.Win32.RegistryKey key = root.OpenSubKey(subKey);
            if (key != null)
            {
                object value = root.OpenSubKey(subKey).GetValue(valueName);

                if (value is string)
                {
                    return (string)value;
                }
            }
            return IconLoader.GetDefaultIconLocation(kind);
        }

        private static string GetDefaultIconLocation(IconLoader.IconKind kind)
        {
            string location;

            switch (kind)
            {
                case IconKind.FolderOpen:
                    location = "%SystemRoot%\\System32\\shell32.dll,4";
                    break;
                case IconKind.ShellIcon86:
                    location = "%SystemRoot%\\System32\\shell32.dll,86";
                    break;
                default:
                    location = null;
                    break;
            }
            return location;
        }

    } // class IconLoader
}
