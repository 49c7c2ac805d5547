namespace PublicLibrary.Setting
{
    /// <summary>
    /// SettingBaseにセッターを追加する方法を決める
    /// </summary>
    interface IAddSettingExtend
    {
        /// <summary>
        /// このインターフェースを継承しているクラスのゲッター
        /// </summary>
        /// <param name="Setting">そのままSettingBase代入しよう</param>
        SettingBase.DataSetBase[] DataSets(SettingBase Setting);
    }
}
