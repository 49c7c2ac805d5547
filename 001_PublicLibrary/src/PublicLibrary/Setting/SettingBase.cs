/*
 * Abstract settings store that turns typed values into strings and back, leaving subclasses only
 * four raw string operations per section. The current section lives in _Section; the Section
 * overloads and the array handling swap it for a while and then restore it. Each typed read or
 * write picks the first registered DataSetBase whose CanCast accepts the value or its type. That
 * converter calls back into the private string GetSetting and SaveSetting, where optional
 * encryption is applied. Arrays are stored in sub-sections, and the ObjectMembers methods use
 * reflection to move attributed members in and out in one call.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace PublicLibrary.Setting
{
    /// <summary>
    /// 設定ファイル操作用の抽象尅(プライベートセクション用)
    /// </summary>
    abstract class SettingBase
    {
        //読み書き対象のセクション名
        protected string _Section;
        //データのセッター郡
        List<DataSetBase> _SetDatas;
        //文字列暗号化用
        IStringEncryption _StringEncryption;
        //文字列を暗号化して保存するかどうか
        bool _SettingEncryption;

        #region ContentsSetting３フェーズ

        //取得
        protected abstract string GetSetting(string Key, string DefaultValue, string Section);
        /// <summary>
        /// Entries come back in stored form; nothing in this class decrypts them.
        /// </summary>
        protected abstract List<SettingData> GetAllSetting(string Section);

        //書込
        protected abstract void SaveSetting(string Key, string Setting, string Section);
        /// <summary>
        /// The Ini subclass treats a null Key as a request to clear the whole section.
        /// </summary>
        protected abstract void DeleteSetting(string Key, string Section);

        #endregion

        /// <summary>
        /// 使用する文字列暗号
        /// </summary>
        public IStringEncryption StringEncryption
        {
            get
            {
                return _StringEncryption;
            }
            set
            {
                _StringEncryption = value;
            }
        }

        private string GetSetting(string Key, string DefaultValue)
        {
            // Only the ObjectMembers methods turn the flag on, for members marked with
            // StringEncryptionAttribute, so plain GetData calls never decrypt even when an
            // encryption is set. Every converter reads its text through here, so marked numbers,
            // dates and bools are decrypted too.
            if (_SettingEncryption && _StringEncryption != null)
            {
                //キーが無い時にデフォルト値が戻るよう、デフォルト値も暗号化して渡す
                return _StringEncryption.StringDecoding(GetSetting(Key, _StringEncryption.StringEncoding(DefaultValue), _Section));
            }
            return GetSetting(Key, DefaultValue, _Section);
        }
        private List<SettingData> GetAllSetting()
        {
            return GetAllSetting(_Section);
        }

        private void SaveSetting(string Key, string Setting)
        {
            string data;
            // Uses the same condition as reading, so a marked member is encoded on write and
            // decoded on read with the same transform.
            if (_SettingEncryption && _StringEncryption != null)
            {
                data = _StringEncryption.StringEncoding(Setting);
            }
            else
            {
                data = Setting;
            }
            SaveSetting(Key, data, _Section);
        }
        /// <summary>
        /// Always acts on the current section. Converters call it when a value equals its default,
        /// so a later read falls back to that default.
        /// </summary>
        public void DeleteSetting(string Key)
        {
            DeleteSetting(Key, _Section);
        }

        /// <summary>
        /// 対象のセクション名（nullは無視）
        /// </summary>
        public string Section
        {
            get
            {
                return _Section;
            }
            set
            {
                // The ObjectMembers methods write _Section directly and so skip this check.
                if (value != null)
                {
                    _Section = value;
                }
            }
        }

        /// <summary>
        /// オブジェクトのメンバにあるSettingKeyNameAttributeのメンバの値をファイルより上書き
        /// </summary>
        /// <param name="Object">対象のオブジェクト</param>
        #region メンバ対応
        public object GetData_ObjectMembers(object Object, string Section)
        {
            //セクションの保存
            string org = _Section;
            // The previous section comes back in the finally block even if a member fails to load.
            _Section = Section;

            MemberDatas md;
            object value;
            try
            {
                // GetMembers lists only public members here. MemberDatas disables members without
                // a key name, properties lacking a getter or a setter, and anything that is not a
                // field or property.
                foreach (MemberInfo member in Object.GetType().GetMembers())
                {
                    md = new MemberDatas(member, Object);
                    if (md.Enable)
                    {
                        if(md.Encryption)
                        {
                            // The flag stays on only for this member and is cleared after it, so
                            // encryption does not carry over to the next member.
                            _SettingEncryption = true;
                        }
                        //デフォルト値・・・値なし＝無し
                        if (md.DefaultValue != null)
                        {
                            // The fallback is the attribute default if one is given, otherwise the
                            // member's current value. Example: a member holding 7 with no
                            // attribute default stays 7 when its key is absent.
                            value = md.DefaultValue;
                        }
                        else
                        {
                            value = md.Value;
                        }
                        if (md.DataType.IsEnum)
                        {
                            // Enums are stored as their integer value. The fallback is cast to int
                            // and read through the Int32 converter, and Enum.Parse turns the
                            // number text back into the enum. Example: with a fallback of 2 and no
                            // key, the text 2 gives the member whose value is 2.
                            md.SetValue(Enum.Parse(md.DataType, GetData<int>(md.SettingName, (int)value).ToString()));
                        }
                        //nullの場合Datasへの問い合わせはしない
                        else if (value == null)
                        {
                            // With no fallback at all, the member's declared type picks the
                            // converter, and that converter's own default is used, such as 0 for
                            // int or an empty string.
                            md.SetValue(GetDataFromType(md.SettingName, md.DataType));
                        }
                        else
                        {
                            // The converter is picked by the runtime type of the fallback, not by
                            // the declared member type.
                            md.SetValue(GetData<object>(md.SettingName, value));
                        }
                        _SettingEncryption = false;
                    }
                }
            }
            finally
            {
                //セクションの戻し
                _Section = org;
                _SettingEncryption = false;
            }
            // The same object is returned, with its members overwritten in place.
            return Object;
        }

        /// <summary>
        /// オブジェクトのメンバにあるSettingKeyNameAttributeのメンバの値をファイルに上書き
        /// </summary>
        public void SaveData_ObjectMembers(object Object, string Section)
        {
            //セクションの保存
            string org = _Section;
            _Section = Section;

            MemberDatas md;
            object d;
            try
            {
                foreach (MemberInfo member in Object.GetType().GetMembers())
                {
                    md = new MemberDatas(member, Object);

                    if (md.Enable)
                    {
                        if (md.Encryption)
                        {
                            _SettingEncryption = true;
                        }
                        d = null;
                        // d stays null when SaveDefaultValue is true, and then converters always
                        // write. Otherwise a value equal to the default removes the key.
                        if (!md.SaveDefaultValue)
                        {
                            d = md.DefaultValue;
                        }
                        if (md.DataType.IsEnum)
                        {
                            if (d == null)
                            {
                                // Enums are written as their integer value, which matches how
                                // GetData_ObjectMembers reads them.
                                SaveData<int>(md.SettingName, (int)md.Value);
                            }
                            else
                            {
                                SaveData<int>(md.SettingName, (int)md.Value, (int)d);
                            }
                        }
                        //nullの場合Datasへの問い合わせは行わず、消去メソッドを呼び出す
                        else if (md.Value == null)
                        {
                            // A null member value removes its key, so the next load falls back to
                            // the default.
                            DeleteSetting(md.SettingName);
                        }
                        else
                        {
                            SaveData<object>(md.SettingName, md.Value, d);
                        }
                        _SettingEncryption = false;
                    }
                }
            }
            finally
            {
                //セクションの戻し
                _Section = org;
                _SettingEncryption = false;
            }
        }

        /// <summary>
        /// オブジェクトのメンバにあるSettingKeyNameAttributeのメンバをデフォルト値に変更
        /// </summary>
        public static object GetDefault_ObjectMembers(object Object)
        {
            // Static, so it needs no file. Only members whose attribute supplies a default are
            // reset; all others keep their values.
            foreach (MemberInfo member in Object.GetType().GetMembers())
            {
                MemberDatas md = new MemberDatas(member, Object);

                if (md.Enable)
                {
                    if (md.DefaultValue != null)
                    {
                        md.SetValue(md.DefaultValue);
                    }
                }
            }
            return Object;
        }

        /// <summary>
        /// オブジェクトのメンバを調べて、SettingKeyNameAttributeに情報があればそのメンバの情報すべて取得
        /// </summary>
        private class MemberDatas
        {
            /// <summary>
            /// True only when the member has a non-empty key name and is a field or a readable and
            /// writable property. SetValue does nothing otherwise.
            /// </summary>
            public readonly bool Enable;
            public readonly bool Encryption;
            public readonly string SettingName;
            public readonly object DefaultValue;
            public readonly bool SaveDefaultValue;
            /// <summary>
            /// A snapshot of the member's value, taken when this object is built; later changes to
            /// the member are not seen.
            /// </summary>
            public readonly object Value;
            public readonly MemberTypes MemberType;
            public readonly Type DataType;

            private object _Target;
            private MemberInfo _MemberInfo;

            public MemberDatas(MemberInfo MemberInfo,object Target)
            {
                Enable = false;
                SettingName = string.Empty;
                _Target = Target;
                object[] attrs = MemberInfo.GetCustomAttributes(typeof(SettingKeyNameAttribute), false);
                foreach (SettingKeyNameAttribute a in attrs)
                {
                    // The attribute does not allow repeats, so this loop sees at most one key, and
                    // an empty key leaves the member disabled.
                    SettingName += a.Key;
                    DefaultValue = a.DefaultValue;
                    SaveDefaultValue = a.SaveDefaultValue;
                }
                if (SettingName.Length == 0)
                {
                    return;
                }
                attrs = MemberInfo.GetCustomAttributes(typeof(StringEncryptionAttribute), false);
                foreach (StringEncryptionAttribute a in attrs)
                {
                    // Encryption stays false unless a StringEncryptionAttribute is present.
                    Encryption = a.Encryption;
                }
                _MemberInfo = MemberInfo;
                MemberType = MemberInfo.MemberType;
                switch (MemberType)
                {
                    case MemberTypes.Property:
                        PropertyInfo pi = (PropertyInfo)_MemberInfo;
                        // One wrapper serves both loading, which needs the setter, and saving,
                        // which needs the getter, so both accessors are required.
                        if (!pi.CanRead || !pi.CanWrite)
                        {
                            return;
                        }
                        DataType = pi.PropertyType;
                        Value = pi.GetValue(_Target, null);
                        break;
                    case MemberTypes.Field:
                        FieldInfo fi = (FieldInfo)_MemberInfo;
                        DataType = fi.FieldType;
                        Value = fi.GetValue(_Target);
                        break;
                    default:
                        return;
                }
                Enable = true;
            }

            public void SetValue(object NewValue)
            {
                if (!Enable)
                {
                    //取得失敗
                    return;
                }
                switch (MemberType)
                {
                    case MemberTypes.Property:
                        PropertyInfo pi = (PropertyInfo)_MemberInfo;
                        // Reflection assigns the boxed value as it is, so its runtime type must
                        // fit the member's type.
                        pi.SetValue(_Target, NewValue, null);
                        break;
                    case MemberTypes.Field:
                        FieldInfo fi = (FieldInfo)_MemberInfo;
                        fi.SetValue(_Target, NewValue);
                        break;
                    default:
                        return;
                }
            }
        }
        #endregion

        #region データのセッター

        /// <summary>
        /// セッター抽象クラス
        /// </summary>
        public abstract class DataSetBase
        {
            protected readonly SettingBase _Setting;
            public DataSetBase(SettingBase Setting)
            {
                _Setting = Setting;
            }
            /// <summary>
            /// 値のデフォルト値
            /// (GetData参照)
            /// </summary>
            protected abstract object DefaultValue
            {
                get;
            }
            /// <summary>
            /// 値の読み込み
            /// </summary>
            /// <param name="Key">ファイルに保存する時のキー名</param>
            /// <returns>保存された値</returns>
            public object GetData(string Key)
            {
                // Used when the caller has no default; the subclass's DefaultValue supplies the
                // fallback, for example 0 for the Int32 converter.
                return GetData(Key, DefaultValue);
            }
            /// <summary>
            /// 値の読み込み
            /// </summary>
            /// <param name="Key">ファイルに保存する時のキー名</param>
            /// <param name="DefaultValue">デフォルト値</param>
            /// <returns>保存された値</returns>
            public abstract object GetData(string Key, object DefaultValue);
            /// <summary>
            /// 値の書き込み
            /// </summary>
            /// <param name="Key">値に付けるキー名</param>
            /// <param name="Value">書き込む値</param>
            /// <param name="DefaultValue">デフォルト値</param>
            public abstract void SaveData(string Key, object Value, object DefaultValue);
            /// <summary>
            /// このクラスが扱える型かどうかを判定
            /// </summary>
            /// <param name="Value">判定する変数</param>
            /// <returns>bool</returns>
            public abstract bool CanCast(object Value);
            /// <summary>
            /// このクラスが扱える型かどうかを判定
            /// </summary>
            /// <param name="Type">判定する型</param>
            /// <returns>bool</returns>
            public abstract bool CanCast(Type Type);
        }

        #region string/char
        /// <summary>
        /// 文字列のセッター
        /// </summary>
        private class DataSet_String : DataSetBase
        {
            public DataSet_String(SettingBase Setting) : base(Setting) { }
            protected override object DefaultValue
            {
                get { return string.Empty; }
            }
            public override object GetData(string Key, object DefaultValue)
            {
                // Goes through the owner's private GetSetting, so the current section and any
                // active encryption apply.
                return _Setting.GetSetting(Key, (string)DefaultValue);
            }
            public override void SaveData(string Key, object Value, object DefaultValue)
            {
                // A value equal to a given default is deleted rather than written, which keeps
                // default entries out of the file.
                if (DefaultValue != null && Value.Equals(DefaultValue))
                {
                    _Setting.DeleteSetting(Key);
                }
                else
                {
                    _Setting.SaveSetting(Key, (string)Value);
                }
            }
            public override bool CanCast(object Value)
            {
                return Value is string;
            }
            public override bool CanCast(Type Type)
            {
                return Type == typeof(string);
            }
        }
        /// <summary>
        /// 文字のセッター
        /// </summary>
        private class DataSet_Char : DataSetBase
        {
            public DataSet_Char(SettingBase Setting) : base(Setting) { }
            protected override object DefaultValue
            {
                get { return ' '; }
            }
            public override object GetData(string Key, object DefaultValue)
            {
                string r = _Setting.GetSetting(Key, DefaultValue.ToString());
                // Stored as a one-character string, and only the first character of what is read
                // is returned.
                return r[0];
            }
            public override void SaveData(string Key, object Value, object DefaultValue)
            {
                if (DefaultValue != null && Value.Equals(DefaultValue))
                {
                    _Setting.DeleteSetting(Key);
                }
                else
                {
                    _Setting.SaveSetting(Key, Value.ToString());
                }
            }
            public override bool CanCast(object Value)
            {
                return Value is char;
            }
            public override bool CanCast(Type Type)
            {
                return Type == typeof(char);
            }
        }
        #endregion

        #region number
        /// <summary>
        /// 数値のセッター抽象クラス
        /// </summary>
        public abstract class DataSet_Number<T> : DataSetBase where T : struct
        {
            public DataSet_Number(SettingBase Setting) : base(Setting) { }
            /// <summary>
            /// 文字列変数をT型に変更する
            /// </summary>
            /// <param name="value">変換する変数</param>
            protected abstract T TryParse(string value);
            public override object GetData(string Key, object DefaultValue)
            {
                // The default is passed as text, so a missing key yields the default's own string,
                // which TryParse turns back into the same value.
                return TryParse(_Setting.GetSetting(Key, DefaultValue.ToString()));
            }
            public override void SaveData(string Key, object Value, object DefaultValue)
            {
                // Equality is checked after unboxing both sides to T.
                if ((DefaultValue != null) && ((T)Value).Equals((T)DefaultValue))
                {
                    _Setting.DeleteSetting(Key);
                }
                else
                {
                    _Setting.SaveSetting(Key, Value.ToString());
                }
            }
            public override bool CanCast(object Value)
            {
                // This is an exact runtime type match. A boxed int selects the Int32 converter and
                // never the Int64 one, so the type of the value or default decides which converter
                // handles it.
                return Value.GetType() == typeof(T);
            }
            public override bool CanCast(Type Type)
            {
                return Type == typeof(T);
            }
        }
        private class DataSet_Int32 : DataSet_Number<int>
        {
            public DataSet_Int32(SettingBase Setting) : base(Setting) { }
            protected override object DefaultValue
            {
                get { return 0; }
            }
            protected override int TryParse(string value)
            {
                int r;
                // Text that does not parse gives 0, not the caller's default; for example, a
                // stored abc reads as 0.
                int.TryParse(value, out r);
                return r;
            }
        }
        private class DataSet_Int64 : DataSet_Number<long>
        {
            public DataSet_Int64(SettingBase Setting) : base(Setting) { }
            protected override object DefaultValue
            {
                get { return 0; }
            }
            protected override long TryParse(string value)
            {
                long r;
                long.TryParse(value, out r);
                return r;
            }
        }
        private class DataSet_Single : DataSet_Number<float>
        {
            public DataSet_Single(SettingBase Setting) : base(Setting) { }
            protected override object DefaultValue
            {
                get { return 0f; }
            }
            protected override float TryParse(string value)
            {
                float r;
                float.TryParse(value, out r);
                return r;
            }
        }
        private class DataSet_Double : DataSet_Number<double>
        {
            public DataSet_Double(SettingBase Setting) : base(Setting) { }
            protected override object DefaultValue
            {
                get { return 0f; }
            }
            protected override double TryParse(string value)
            {
                double r;
                double.TryParse(value, out r);
                return r;
            }
        }

        #endregion

        #region bool/datetime

        /// <summary>
        /// bool is a struct, so it reuses the numeric base. It is written as True or False by
        /// ToString and parsed back by bool.TryParse, which ignores case; other text reads as
        /// false.
        /// </summary>
        private class DataSet_Boolean : DataSet_Number<bool>
        {
            public DataSet_Boolean(SettingBase Setting) : base(Setting) { }
            protected override object DefaultValue
            {
                get { return false; }
            }
            protected override bool TryParse(string value)
            {
                bool r;
                bool.TryParse(value, out r);
                return r;
            }
        }
        /// <summary>
        /// Both ToString and TryParse use the current culture's format, and a failed parse gives
        /// DateTime.MinValue.
        /// </summary>
        private class DataSet_DateTime : DataSet_Number<DateTime>
        {
            public DataSet_DateTime(SettingBase Setting) : base(Setting) { }
            protected override object DefaultValue
            {
                get { return DateTime.MinValue; }
            }
            protected override DateTime TryParse(string value)
            {
                DateTime r;
                DateTime.TryParse(value, out r);
                return r;
            }
        }

        #endregion

        #endregion

        public void AddSettingExtendClass<T>() where T : IAddSettingExtend, new()
        {
            T extendClass = new T();
            // Extension converters go to the front of the list, so they are checked before the
            // built-in ones and can take over a type. A later call puts its converters ahead of
            // earlier ones.
            _SetDatas.InsertRange(0, extendClass.DataSets(this));
        }
        /// <summary>
        /// Runs the two-argument SaveData with the given section in place, then restores the
        /// previous one. When T is string, a three-argument call binds here and not to the
        /// default-value overload.
        /// </summary>
        public void SaveData<T>(string Key, T Value, string Section)
        {
            string org = _Section;
            _Section = Section;
            SaveData<T>(Key, Value);
            _Section = org;
        }

        public void SaveData<T>(string Key, T Value, T DefaultValue)
        {
            if (Value is Array)
            {
                Array sa = Value as Array;
                Array da = DefaultValue as Array;
                string org = _Section;
                // Arrays go to their own section, named from the current one and the key. Example:
                // section main, key List and value {3, 4} write DataCount=2, Data_0=3 and Data_1=4
                // into section main_List.
                _Section = _Section + "_" + Key;
                // DataCount goes through the private string SaveSetting, so it is always written
                // and never removed as a default. Data entries past a shorter new count are left
                // in the file; reads stop at DataCount.
                SaveSetting("DataCount", sa.Length.ToString());
                for (int i = 0; i < sa.Length; i++)
                {
                    // Elements beyond the default array's length have no default and are always
                    // written.
                    if (da != null && i < da.Length)
                    {
                        // Elements are saved as object, so each picks its converter by its own
                        // runtime type, and a nested array recurses into a deeper section.
                        SaveData<object>("Data_" + i.ToString(), sa.GetValue(i), da.GetValue(i));
                    }
                    else
                    {
                        SaveData<object>("Data_" + i.ToString(), sa.GetValue(i));
                    }
                }
                _Section = org;
                return;
            }
            // The first converter that accepts the value's runtime type wins, in the order set by
            // the constructor and AddSettingExtendClass.
            foreach (DataSetBase s in _SetDatas)
            {
                if (s.CanCast(Value))
                {
                    s.SaveData(Key, Value, DefaultValue);
                    return;
                }
            }
            string exstr;
            exstr = string.Empty;
            exstr += "サポートされていないデータ型の書込みを行いました。\r\n";
            exstr += "データ型は「" + Value.GetType().ToString() + "」です。";
            // With only the built-in converters, a decimal value ends here, for example.
            throw new Exception(exstr, null);
        }
        public void SaveData<T>(string Key, T Value)
        {
            if (Value is Array)
            {
                Array a = Value as Array;
                string org = _Section;
                _Section = _Section + "_" + Key;
                SaveSetting("DataCount", a.Length.ToString());
                for (int i = 0; i < a.Length; i++)
                {
                    SaveData<object>("Data_" + i.ToString(), a.GetValue(i));
                }
                _Section = org;
                return;
            }
            foreach (DataSetBase s in _SetDatas)
            {
                if (s.CanCast(Value))
                {
                    // A null default means the converter always writes the value.
                    s.SaveData(Key, Value, null);
                    return;
                }
            }
            string exstr;
            exstr = string.Empty;
            exstr += "サポートされていないデータ型の書込みを行いました。\r\n";
            exstr += "データ型は「" + Value.GetType().ToString() + "」です。";
            throw new Exception(exstr, null);
        }
        public T GetData<T>(string Key, T DefaultValue, string Section)
        {
            string org = _Section;
            _Section = Section;
            T r = GetData<T>(Key, DefaultValue);
            _Section = org;
            return r;
        }
        public T GetData<T>(string Key, T DefaultValue)
        {
            if (DefaultValue is Array)
            {
                Array da = DefaultValue as Array;
                string org = _Section;
                _Section = _Section + "_" + Key;
                Type dt = da.GetType().GetElementType();
                // The count falls back to -1, which can only mean the key is missing, because
                // saved counts are array lengths.
                int len = GetData<int>("DataCount", -1);
                if (len == -1)
                {
                    _Section = org;
                    return DefaultValue;
                }
                // The element type comes from the default array, not from T, so GetData<object>
                // with a typed empty array still builds a typed array.
                Array r = Array.CreateInstance(dt, len);
                for (int i = 0; i < len; i++)
                {
                    // Stored elements beyond the default array's length use the element type's
                    // converter default. Example: with default {1} and DataCount 3, Data_0 is read
                    // with fallback 1, and Data_1 and Data_2 with fallback 0.
                    if (i < da.Length)
                    {
                        r.SetValue(GetData<object>("Data_" + i.ToString(), da.GetValue(i)), i);
                    }
                    else
                    {
                        r.SetValue(GetDataFromType("Data_" + i.ToString(), dt), i);
                    }
                }
                _Section = org;
                // Boxing through object lets the created Array be cast to T.
                return (T)(object)r;
            }
            foreach (DataSetBase s in _SetDatas)
            {
                // The converter is chosen by the default's runtime type, so DefaultValue must not
                // be null. For example, GetData<int>("contexts", 0) uses the Int32 converter.
                if (s.CanCast(DefaultValue))
                {
                    // The cast unboxes, so unless T is object it must match the converter's result
                    // type exactly.
                    return (T)s.GetData(Key, DefaultValue);
                }
            }

            string exstr;
            exstr = string.Empty;
            exstr += "サポートされていないデータ型の読み込みを行いました。\r\n";
            exstr += "データ型は「" + DefaultValue.GetType().ToString() + "」です。";
            throw new Exception(exstr, null);
        }

        public object GetDataFromType(string Key, Type st)
        {
            if (st.IsArray)
            {
                // Arrays are read with an empty default, so a missing count gives an empty array
                // of the element type.
                return GetData<object>(Key, Array.CreateInstance(st.GetElementType(), 0));
            }
            else
            {
                foreach (DataSetBase s in _SetDatas)
                {
                    if (s.CanCast(st))
                    {
                        // Uses the converter's own default, because no caller default exists here.
                        return s.GetData(Key);
                    }
                }

                string exstr;
                exstr = string.Empty;
                exstr += "サポートされていないデータ型の読み込みを行いました。\r\n";
                exstr += "データ型は「" + st.ToString() + "」です。";
                throw new Exception(exstr, null);
            }
        }

        /// <summary>
        /// The built-in converters, in the order they are tried; each keeps a reference back to
        /// this instance for its reads and writes.
        /// </summary>
        protected SettingBase()
        {
            _SetDatas = new List<DataSetBase>();
            _SetDatas.Add(new DataSet_String(this));
            _SetDatas.Add(new DataSet_Char(this));
            _SetDatas.Add(new DataSet_Int32(this));
            _SetDatas.Add(new DataSet_Int64(this));
            _SetDatas.Add(new DataSet_Single(this));
            _SetDatas.Add(new DataSet_Double(this));
            _SetDatas.Add(new DataSet_Boolean(this));
            _SetDatas.Add(new DataSet_DateTime(this));

            // Starts with an empty section name; callers set Section before reading, as FileData
            // does with status.
            _Section = string.Empty;
        }
    }
}
