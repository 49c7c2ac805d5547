/*
 * Attributes that mark fields and properties for SettingBase's member load and save. They give the
 * key name, an optional default, and whether the member's text is encrypted.
 */
using System;

namespace PublicLibrary.Setting
{
    /// <summary>
    /// 設定をファイルに書き込む際の設定項目名を決める属性
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    class SettingKeyNameAttribute : Attribute
    {
        public readonly string Key;
        public readonly object DefaultValue;
        /// <summary>
        /// 設定をファイルに書き込む際に、デフォルトの値も書き込むかどうか
        /// </summary>
        public readonly bool SaveDefaultValue;
        public SettingKeyNameAttribute(string Key)
        {
            this.Key = Key;
            this.DefaultValue = null;
            // With no default, loading falls back to the member's current value.
            this.SaveDefaultValue = true;
        }
        public SettingKeyNameAttribute(string Key, object DefaultValue)
        {
            this.Key = Key;
            this.DefaultValue = DefaultValue;
            // With a default and SaveDefaultValue false, saving a value equal to the default
            // deletes the key instead of writing it.
            this.SaveDefaultValue = false;
        }
        public SettingKeyNameAttribute(string Key, object DefaultValue, bool SaveDefaultValue)
        {
            this.Key = Key;
            this.DefaultValue = DefaultValue;
            this.SaveDefaultValue = SaveDefaultValue;
        }
    }

    /// <summary>
    /// string型のメンバを暗号化する属性
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    class StringEncryptionAttribute : Attribute
    {
        public readonly bool Encryption;
        public StringEncryptionAttribute(bool Encryption)
        {
            // When true, the member's text goes through SettingBase.StringEncryption on save and
            // load, if one is set.
            this.Encryption = Encryption;
        }
    }
}
