/*
 * Implements the settings store on one INI file per instance, through the Windows profile string
 * functions. Single values are read and written directly. A whole section is read as a raw byte
 * buffer and split into key and value pairs. Deleting one key rebuilds its section from that split
 * list.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Collections.Generic;

namespace PublicLibrary.Setting
{
    /// <summary>
    /// SettingBaseをIni方式で実装
    /// </summary>
    class Ini : SettingBase
    {
        /// <summary>
        /// INIファイルにアクセスするAPI関数の宣言
        /// GetPrivateProfileString…INIファイルから文字列を取得
        /// WritePrivateProfileString…INIファイルへ文字列を書き込む
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern
        int GetPrivateProfileString(
        string lpApplicationName,//セクション名
        string lpEntryName,//キー名
        string lpDefault,//指定したキーが存在しない場合、戻り値に設定する文字列
        StringBuilder lpReturnedString,//取得したINIファイルの文字列	
        int nSize,//取得する文字の最大長
        string lpFileName//INIファイルのファイル名
        );
        [DllImport("kernel32.dll")]
        private static extern
        int GetPrivateProfileSection(
        string lpAppName,
        byte[] lpReturnedstring,
        int nSize,
        string lpFileName
        );
        [DllImport("kernel32.dll")]
        private static extern
        int WritePrivateProfileString(
        string lpApplicationName,
        string lpKeyName,
        string lpstring,
        string lpFileName
        );
        [DllImport("kernel32.dll")]
        private static extern
        int WritePrivateProfileSection(
        string lpAppName,
        string lpstring,
        string lpFileName
        );

        //最大文字数
        const int nSize = 4096;
        protected string _FileName;

        public Ini(string FileName)
        {
            _FileName = FileName;
        }
        //取得した結果を切った単位ごとに分ける
        private List<SettingData> CutSetting(byte[] SettingStr,string Section)
        {
            // The buffer holds entries that each end in a zero byte, for example a=1, zero, b=2,
            // zero, zero. With p at 0 the inner scan stops at ib 3 and yields a=1. p becomes 3 and
            // the loop step moves it to 4; the next scan yields b=2. The empty runs after that are
            // skipped until p reaches nSize.
            int p = 0;
            List<SettingData> textlist = new List<SettingData>();
            for (; p < nSize; p++)
            {
                //ファイルから切った文字列数の算出
                int ib;
                for (ib = p; ib != nSize; ib++)
                {
                    if (SettingStr[ib] == 0)
                    {
                        break;
                    }
                }
                //切った文字列数を元に文字列を取得する
                if (p != ib)
                {
                    // Bytes are decoded as Shift-JIS, and only the first nSize bytes of a section
                    // are ever seen.
                    string str = Encoding.GetEncoding("sjis").GetString(SettingStr, p, ib - p); //文字列切り取り
                    // Lines without an equals sign are dropped. The split is made at the first
                    // one, so a value may itself contain equals signs.
                    if (str.IndexOf('=') >= 0)
                    {
                        textlist.Add(new SettingData(Section,
                            str.Substring(0, str.IndexOf('=')), //=で分けてキー
                            str.Substring(str.IndexOf('=') + 1))); //=で分けて値
                    }
                }
                p = ib;
            }
            return textlist;
        }
        protected override string GetSetting(string Key, string DefaultValue, string Section)
        {
            // Values longer than the buffer come back cut short, and a missing key returns
            // DefaultValue as given.
            StringBuilder temp = new StringBuilder(nSize);
            GetPrivateProfileString(Section,
                                    Key,
                                    DefaultValue,
                                    temp,
                                    nSize,
                                    _FileName);

            return temp.ToString();
        }

        protected override List<SettingData> GetAllSetting(string Section)
        {
            byte[] temp = new byte[nSize];
            GetPrivateProfileSection(Section, temp, nSize, _FileName);
            return CutSetting(temp, Section);
        }
        protected override void DeleteSetting(string Key, string Section)
        {
            if (Key == null)
            {
                //削除
                WritePrivateProfileSection(Section, null, _FileName);
            }
            else
            {
                // Removing one key rebuilds the section. The raw entries are read, the section is
                // written with null content, and every other entry is written back, with keys
                // compared ignoring case. Values pass through in stored form, so encrypted ones
                // stay encrypted.
                List<SettingData> temp = GetAllSetting(Section);
                WritePrivateProfileSection(Section, null, _FileName);

                foreach (SettingData s in temp)
                {
                    if (s.Key.ToLower() != Key.ToLower())
                    {
                        SaveSetting(s.Key, s.Value, Section);
                    }
                }
            }
        }
        protected override void SaveSetting(string Key, string Setting, string Section)
        {
            WritePrivateProfileString(Section,
                                      Key,
                                      Setting,
                                      _FileName);
        }
    }
}
