using System.Collections;

namespace PublicLibrary.Setting
{
    /// <summary>
    /// 設定圖，設定實際型別的容器
    /// </summary>
    class SettingDataCollection : CollectionBase
    {
        public void Add(SettingData Data) => base.List.Add(Data);
    }
}
