using System;
using System.IO;
using PublicLibrary.Setting;
using Xunit;

namespace Tests.IeMenuCleaner
{
    public class IniTests : IDisposable
    {
        public enum Mode { First, Second, Third }

        public class Sample
        {
            [SettingKeyName("Mode", Mode.First)] public Mode Kind = Mode.First;
            [SettingKeyName("Names")] public string[] Names = new string[0];
            [SettingKeyName("Count", 5)] public int Count = 5;
        }

        public class Extra
        {
            [SettingKeyName("Kind", Mode.Second, true)] public Mode Kind = Mode.Second;
            [SettingKeyName("Pass", "secret"), StringEncryption(true)] public string Pass = "secret";
        }

        class Base64 : IStringEncryption
        {
            public string StringEncoding(string text) => Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(text));
            public string StringDecoding(string text) => System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(text));
        }

        class SectionReader : Ini
        {
            public SectionReader(string file) : base(file) { }
            public System.Collections.Generic.List<SettingData> All(string section) => GetAllSetting(section);
        }

        readonly string _File = Path.GetTempFileName();

        public void Dispose() => File.Delete(_File);

        [Fact]
        public void MissingKeyGivesDefaultAndWrittenValuesReadBack()
        {
            var ini = new Ini(_File) { Section = "main" };
            Assert.Equal(7, ini.GetData("count", 7));
            ini.SaveData("Count", 12);
            ini.SaveData("Title", "画像");
            ini.SaveData("On", true);
            var again = new Ini(_File) { Section = "MAIN" };
            Assert.Equal(12, again.GetData("COUNT", 0));
            Assert.Equal("画像", again.GetData("title", ""));
            Assert.True(again.GetData("On", false));
        }

        [Fact]
        public void ObjectMembersKeepArraysAndEnumsAndDropDefaults()
        {
            var ini = new Ini(_File);
            ini.SaveData_ObjectMembers(new Sample { Kind = Mode.Third, Names = new[] { "a", "b" } }, "obj");
            Assert.DoesNotContain("\nCount=", File.ReadAllText(_File));
            var read = (Sample)ini.GetData_ObjectMembers(new Sample(), "obj");
            Assert.Equal(Mode.Third, read.Kind);
            Assert.Equal(new[] { "a", "b" }, read.Names);
            Assert.Equal(5, read.Count);
        }

        [Fact]
        public void ZeroEnumMarkedToSaveDefaultsIsKept()
        {
            var ini = new Ini(_File);
            ini.SaveData_ObjectMembers(new Extra { Kind = Mode.First }, "obj");
            Assert.Equal(Mode.First, ((Extra)ini.GetData_ObjectMembers(new Extra(), "obj")).Kind);
        }

        [Fact]
        public void EncryptedMemberNotYetStoredGetsItsDefault()
        {
            var ini = new Ini(_File) { StringEncryption = new Base64() };
            Assert.Equal("secret", ((Extra)ini.GetData_ObjectMembers(new Extra(), "obj")).Pass);
        }

        [Fact]
        public void ArrayItemsMissingFromTheFileTakeTheirDefaults()
        {
            new Ini(_File) { Section = "s_Arr" }.SaveData("DataCount", 2);
            Assert.Equal(new[] { "x", "y" }, new Ini(_File) { Section = "s" }.GetData("Arr", new[] { "x", "y" }));
        }

        [Fact]
        public void SectionValuesAreReadWithoutTheirTerminator()
        {
            var ini = new SectionReader(_File) { Section = "s" };
            ini.SaveData("a", "1");
            Assert.Equal("1", Assert.Single(ini.All("s")).Value);
        }

        [Fact]
        public void DeletingAKeyKeepsTheRestAndDeletingASectionRemovesIt()
        {
            var ini = new Ini(_File) { Section = "s" };
            ini.SaveData("a", "1");
            ini.SaveData("b", "日本語");
            ini.SaveData("c", "3");
            ini.DeleteSetting("B");
            Assert.Equal("", ini.GetData("b", ""));
            Assert.Equal("1", ini.GetData("a", ""));
            Assert.Equal("3", ini.GetData("c", ""));
            ini.SaveData("b", "日本語");
            ini.DeleteSetting("a");
            Assert.Equal("日本語", ini.GetData("b", ""));
            ini.DeleteSetting(null);
            Assert.DoesNotContain("[s]", File.ReadAllText(_File));
        }
    }
}
