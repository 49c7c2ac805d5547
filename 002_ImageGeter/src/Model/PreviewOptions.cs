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
        private SettingsBinder m_sw;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="施設なば">設定の読み書きを行うもの</param>
        public PreviewOptions(SettingsBinder 施設なば)
        {
            this.AutoSizeChangeBig = false;
            this.AutoSizeChangeSmall = true;
            this.m_sw = 施設なば;
            this.Register();
        }

        /// <summary>
        /// データを転写します
        /// </summary>
        public void Register()
        {
            this.m_sw.LoadObject(this, "Preview");
        }

        /// <summary>
        /// データへ転写します
        /// </summary>
        public void Unregister()
        {
            this.m_sw.SaveObject(this, "Preview");
        }
    } // class PreviewOptions
}
// ------------------------------------------------------------------------ //
