using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Binding;

namespace Settings3
{
    /// <summary>TypeConverter の文字列で読み書きする型</summary>
    class ConvertedValueHandler<T> : SettingsBinder.ValueHandler
    {
        static readonly TypeConverter converter = TypeDescriptor.GetConverter(typeof(T));

        public ConvertedValueHandler(SettingsBinder owner) : base(owner) { }

        protected virtual string Format(object value)
        {
            return converter.ConvertToInvariantString(value);
        }

        protected virtual object Parse(string text)
        {
            return converter.ConvertFromInvariantString(text);
        }

        public override void Write(string key, object value, object Default)
        {
            if (Default != null && value.Equals(Default))
                Owner.DeleteKey(key);
            else
                Owner.writeData(key, Format(value));
        }

        public override object Read(string key, object Default)
        {
            string text = Owner.readData(key, Format(Default));
            try
            {
                return Parse(text);
            }
            catch (Exception)
            {
                return Default;
            }
        }

        public override bool Accepts(object o)
        {
            return o is T;
        }

        public override bool Handles(Type t)
        {
            return t == typeof(T);
        }

        protected override object DefaultValue
        {
            get { return default(T); }
        }
    }

    /// <summary>列挙値を数値で読み書きする</summary>
    class EnumValueHandler<T> : ConvertedValueHandler<T>
    {
        public EnumValueHandler(SettingsBinder owner) : base(owner) { }

        protected override string Format(object value)
        {
            return Convert.ToInt32(value).ToString();
        }

        protected override object Parse(string text)
        {
            return Enum.ToObject(typeof(T), int.Parse(text));
        }
    }

    /// <summary>ウィンドウの配置(位置と大きさ、状態、ツールバーの位置)</summary>
    class WindowLayout : ISectionMapper
    {
        public SettingsBinder.ValueHandler[] MapSections(SettingsBinder binder)
        {
            return new SettingsBinder.ValueHandler[] { new ConvertedValueHandler<Rectangle>(binder), new ConvertedValueHandler<Point>(binder), new EnumValueHandler<FormWindowState>(binder) };
        }
    }

    /// <summary>サイトの設定(最小サイズ、自動開始時刻)</summary>
    class DownloadSettingsSection : ISectionMapper
    {
        public SettingsBinder.ValueHandler[] MapSections(SettingsBinder binder)
        {
            return new SettingsBinder.ValueHandler[] { new ConvertedValueHandler<Size>(binder), new ConvertedValueHandler<TimeSpan>(binder) };
        }
    }

    /// <summary>プロキシ設定(プロキシの種類)</summary>
    class ProxySettingsSection : ISectionMapper
    {
        public SettingsBinder.ValueHandler[] MapSections(SettingsBinder binder)
        {
            return new SettingsBinder.ValueHandler[] { new EnumValueHandler<Model.ImageFormat>(binder) };
        }
    }
}
