using Binding;

namespace Settings3
{
    interface ISectionMapper
    {
        SettingsBinder.ValueHandler[] MapSections(SettingsBinder binder);
    }

    interface ITextCodec
    {
        string Encode(string text);
        string Decode(string text);
    }
}
