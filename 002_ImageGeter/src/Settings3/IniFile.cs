using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using Binding;

namespace Settings3
{
    class IniFile : SettingsBinder
    {
        [DllImport("kernel32.dll")]
        static extern int GetPrivateProfileString(string section, string key, string defaultValue, StringBuilder result, int size, string path);
        [DllImport("kernel32.dll")]
        static extern int GetPrivateProfileSection(string section, byte[] result, int size, string path);
        [DllImport("kernel32.dll")]
        static extern int WritePrivateProfileString(string section, string key, string value, string path);
        [DllImport("kernel32.dll")]
        static extern int WritePrivateProfileSection(string section, string lines, string path);

        /// <summary>INIファイルのパス</summary>
        readonly string path;

        public IniFile(string path)
        {
            this.path = path;
        }

        List<SettingEntry> ParseSection(byte[] buffer, string section)
        {
            var entries = new List<SettingEntry>();

            int start = 0;
            while (start < 4096)
            {
                int end;
                for (end = start; buffer[end] != '\0'; end++)
                {
                    if (end == 4096)
                        break;
                }

                if (start != end)
                {
                    var line = Encoding.GetEncoding("sjis").GetString(buffer, start, end - start);
                    if (line.IndexOf('=') >= 0)
                        entries.Add(new SettingEntry(section, line.Substring(0, line.IndexOf('=')), line.Substring(line.IndexOf('=') + 1)));
                }

                start = end + 1;
            }
            return entries;
        }

        protected override string ReadValue(string key, string defaultValue, string section)
        {
            var result = new StringBuilder(4096);
            GetPrivateProfileString(section, key, defaultValue, result, 4096, path);
            return result.ToString();
        }

        protected override List<SettingEntry> ReadEntries(string section)
        {
            var buffer = new byte[4096];
            GetPrivateProfileSection(section, buffer, 4096, path);

            return ParseSection(buffer, section);
        }

        protected override void DeleteValue(string key, string section)
        {
            if (key == null)
            {
                WritePrivateProfileSection(section, null, path);
                return;
            }

            var entries = ReadEntries(section);
            WritePrivateProfileSection(section, null, path);

            foreach (var entry in entries)
            {
                if (entry.Name.ToLower() == key.ToLower())
                    continue;
                WriteValue(entry.Name, entry.Value, section);
            }
        }

        protected override void WriteValue(string key, string value, string section)
        {
            WritePrivateProfileString(section, key, value, path);
        }
    }
}
