/*
 * Holds the connection parameters that a SettingsBinder reads and writes under the "Connection"
 * section, matched to the public fields through their Setting attribute keys. The constructor sets
 * defaults and then calls Load, so stored values take precedence. Load also resolves
 * SelectedUserAgent: it is the configured UserAgent when that is non-empty, and otherwise one of
 * three built-in strings picked at random.
 */
using System;
// 独自使用
using Binding;
using Core;

namespace Filtering2
{
    /// <summary>
    /// 取得処理に関するパラメータを管理する機能を提要するクラスです。
    /// </summary>
    class HttpSettings
    {
        #region フィールド

        /// <summary>
        /// サーバーパラメータとして使用するユーザーエージェント。
        /// </summary>
        [Setting("User-Agent")]
        public string UserAgent;

        /// <summary>
        /// サーバーパラメータとして使用する使用言語。
        /// </summary>
        [Setting("Accept-Language")]
        public string AcceptLanguage;

        /// <summary>
        /// 書き込み終了確認イベントが設定されてから次の確認までの間隔。
        /// </summary>
        [Setting("DataLoadWait")]
        public int DataLoadWait = 100;

        /// <summary>
        /// 続いて、あまりにも長くブロックが書きこまれていないことを検出するための時間。通信が切断されたとみなす。
        /// </summary>
        [Setting("DataLoadTimeOut")]
        public int DataLoadTimeOut = 1500;

        /// <summary>
        /// 接続を試みる時間。通信が切断されたとみなす。
        /// </summary>
        [Setting("ConnectionTimeOut")]
        public int ConnectionTimeOut = 5000;

        /// <summary>
        /// 接続するごとに挿入する遅延時間。ミリ秒で指定する。
        /// </summary>
        [Setting("NewConnectionWait")]
        public int NewConnectionWait = 200;

        private string _selectedUserAgent;
        private SettingsBinder _binder;

        #endregion

        #region プロパティ

        /// <summary>
        /// ユーザーエージェントを取得します。
        /// </summary>
        public string SelectedUserAgent { get { return _selectedUserAgent; } }

        #endregion

        /// <summary>
        /// パラメータを初期化します。
        /// </summary>
        public HttpSettings(SettingsBinder binder)
        {
            // Defaults are assigned before the binder runs, so any value the binder does not
            // overwrite keeps these settings. The numbers match the field initialisers.
            UserAgent = string.Empty;
            AcceptLanguage = "ja";

            DataLoadWait = 100;
            DataLoadTimeOut = 1500;
            ConnectionTimeOut = 5000;
            NewConnectionWait = 200;

            // _binder must be assigned before Load is called, because Load uses it.
            _binder = binder;
            Load();
        }

        /// <summary>
        /// パラメータを再設定します。
        /// </summary>
        public void Load()
        {
            // Stored values are read over the current fields before UserAgent is checked, so an
            // empty stored value also leads to a random agent.
            _binder.LoadObject(this, "Connection");
            // 未設定ならば IE8 のユーザーエージェント文字列から選ぶ
            if (UserAgent.Length == 0)
            {
                // IE8
                string[] agents = {
                    "Mozilla/4.0 (compatible; MSIE 8.0; Windows NT 5.1; .NET CLR 1.0.3705; .NET CLR 1.1.4322; .NET CLR 2.0.50727; .NET CLR 3.0.04506.648; .NET CLR 3.5.21022; .NET CLR 3.0.4506.2152; .NET CLR 3.5.30729)",
                    "Mozilla/4.0 (compatible; MSIE 8.0; Windows NT 5.1; .NET CLR 1.1.4322; .NET CLR 2.0.50727; .NET CLR 3.0.04506.30; .NET CLR 3.0.04506.648; .NET CLR 3.0.4506.2152; .NET CLR 3.5.30729)",
                    "Mozilla/4.0 (compatible; MSIE 8.0; Windows NT 6.0)"
                };
                // A new Random on each call picks index 0 to 2, so repeated Load calls may choose
                // different agents. The pick is kept only in _selectedUserAgent, so UserAgent
                // stays empty and Save stores it empty.
                int index = new Random().Next(agents.Length);
                _selectedUserAgent = agents[index];
            }
            else
            {
                _selectedUserAgent = UserAgent;
            }
        }

        /// <summary>
        /// パラメータをファイルへ保存します。
        /// </summary>
        public void Save()
        {
            // Writes the fields back under the same section name that Load reads.
            _binder.SaveObject(this, "Connection");
        }
    }
}
