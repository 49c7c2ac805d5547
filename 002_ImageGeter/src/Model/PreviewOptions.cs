using Binding;

namespace Model
{
    /// <summary>
    /// 設定データの型
    /// </summary>
    class PreviewOptions
    {
        /// <summary>
        /// 登録...拡大モード活性化
        /// </summary>
        [Setting("AutoSizeChangeBig")]
        public bool AutoSizeChangeBig;

        /// <summary>
        /// 第登録...狭隘モード活性化
        /// </summary>
        [Setting("AutoSizeChangeSmall")]
        public bool AutoSizeChangeSmall;

        /// <summary>
        /// 設定の読み書きを行うもの
        /// </summary>
        private SettingsBinder m_binder;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="binder">設定の読み書きを行うもの</param>
        public PreviewOptions(SettingsBinder binder)
        {
            this.AutoSizeChangeBig = false;
            this.AutoSizeChangeSmall = true;
            this.m_binder = binder;
            this.Load();
        }

        /// <summary>
        /// データを転写します
        /// </summary>
        public void Load()
        {
            this.m_binder.LoadObject(this, "Preview");
        }

        /// <summary>
        /// データへ転写します
        /// </summary>
        public void Save()
        {
            this.m_binder.SaveObject(this, "Preview");
        }
    } // class PreviewOptions
}
// ------------------------------------------------------------------------ //
