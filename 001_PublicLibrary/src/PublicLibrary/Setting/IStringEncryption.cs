/*
 * A pair of string transforms, applied when settings are written and when they are read back.
 */
namespace PublicLibrary.Setting
{
    /// <summary>
    /// SettingBaseで使う文字列変換の方法を決める
    /// </summary>
    interface IStringEncryption
    {
        string StringEncoding(string BaseString);
        string StringDecoding(string BaseString);
    }
}
