using Reg = Microsoft.Win32.Registry;

namespace BrowserProfiles
{
    /// <summary>Internet Explorer用のウィンドウ情報クラス</summary>
    public class InternetExplorerProfiles
    {
        /// <summary>Microsoft Internet Explorer</summary>
        /// <returns>Microsoft Internet Explorerのウィンドウ情報</returns>
        public static IFilterSource InternetExplorerProfile
        {
            get
            {
                Microsoft.Win32.RegistryKey KEYマシンのルート = Reg.LocalMachine;
                string KEYマシンのルート中の指定キー = "SOFTWARE\\Microsoft\\Internet Explorer\\Main";

                //指定キー中のウィンドウタイトルの指定キー
                string IE5ウィンドウタイトルのタイトル文 = "Window Title";


                //キー変数に指定したキーを指定する
                Microsoft.Win32.RegistryKey KEY = KEYマシンのルート.OpenSubKey(KEYマシンのルート中の指定キー);

                string IE5タイトルの取得結果 = "Microsoft Internet Explorer";
                if (KEY != null)
                {
                        object IE5ウィンドウタイトルのタイトル文の値 = KEY.GetValue(IE5ウィンドウタイトルのタイトル文);

                        if (IE5ウィンドウタイトルのタイトル文の値 is string)
                        {
                            IE5タイトルの取得結果 = (string)IE5ウィンドウタイトルのタイトル文の値;
                        }
                        KEY.Close();
                }

                //Finderを返す
                return new SuffixFilter("Microsoft Internet Explorer", " - " + IE5タイトルの取得結果, 0, "Edit");
            }
        }

        /// <summary>Windows Internet Explorer</summary>
        /// <returns>Windows Internet Explorerのウィンドウ情報</returns>
        public static IFilterSource WindowsInternetExplorerProfile
        {
            get
            {
                Microsoft.Win32.RegistryKey KEYマシンのルート = Reg.LocalMachine;
                string KEYマシンのルート中の指定キー = "SOFTWARE\\Microsoft\\Internet Explorer\\Main";
                //指定キー中のウィンドウタイトルの指定キー
                string IE5ウィンドウタイトルのタイトル文 = "Window Title";


                //キー変数に指定したキーを指定する
                Microsoft.Win32.RegistryKey KEY = KEYマシンのルート.OpenSubKey(KEYマシンのルート中の指定キー);

                string IE5タイトルの取得結果 = "Windows Internet Explorer";
                if (KEY != null)
                {
                    object IE5ウィンドウタイトルのタイトル文の値 = KEY.GetValue(IE5ウィンドウタイトルのタイトル文);

                    if (IE5ウィンドウタイトルのタイトル文の値 is string)
                    {
                        IE5タイトルの取得結果 = (string)IE5ウィンドウタイトルのタイトル文の値;
                    }
                    KEY.Close();
                }


                //Finderを返す
                return new SuffixFilter("Windows Internet Explorer", " - " + IE5タイトルの取得結果, 0, "Edit");
            }
        }

        /// <summary>Mozilla(Suite,Firefox,Thunderbird)</summary>
        /// <returns>Mozillaのウィンドウ情報</returns>
        /// <remarks>バージョン不問</remarks>
        public static IFilterSource MozillaProfile
        {
            get
            {
                //Finderを返す
                return new SuffixFilter("Mozilla", " - Mozilla", 0, "Edit");
            }
        }

        /// <summary>Netscape</summary>
        public static IFilterSource NetscapeProfile
        {
            get
            {
                //Finderを返す
                return new SuffixFilter("Netscape", " - Netscape", 0, "Edit");
            }
        }

        /// <summary>検索用配列
        /// 一斉に検索したい場合は戻り値をこの配列で</summary>
        /// <returns>複数の設定をまとめた配列</returns>
        public static IFilterSource[] AllProfiles
        {
            get
            {
                return new[] { InternetExplorerProfile, WindowsInternetExplorerProfile, MozillaProfile, NetscapeProfile };
            }
        }
    }
}
