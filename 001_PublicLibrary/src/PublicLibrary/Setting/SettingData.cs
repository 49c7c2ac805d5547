/*
 * Immutable record of one entry's section, key and stored text, as Ini produces when it splits a
 * section dump.
 */
namespace PublicLibrary.Setting
{
    class SettingData
    {
        public readonly string Section;
        public readonly string Key;
        public readonly string Value;
        public SettingData(string Section, string Key, string Value)
        {
            this.Section = Section;
            this.Key = Key;
            this.Value = Value;
        }
    }
}
