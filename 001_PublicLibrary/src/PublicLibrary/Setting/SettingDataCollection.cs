/*
 * Keeps SettingData items in the list that CollectionBase manages internally.
 */
using System.Collections;

namespace PublicLibrary.Setting
{
    /// <summary>
    /// SettingDataのコレクション
    /// </summary>
    class SettingDataCollection : CollectionBase
    {
        /// <summary>
        /// The parameter type limits this method to SettingData, although base.List itself accepts
        /// any object.
        /// </summary>
        public void Add(SettingData Data) => base.List.Add(Data);
    }
}
