namespace Watchers
{
    /// <summary>
    /// igcファイルから新しいサイトのフォルダを作ります。
    /// </summary>
    class SessionHolder
    {
        private Model.FolderNode folder;
        public bool IsActive;

        public Model.FolderNode Folder
        {
            get { return folder; }
        }

        public SessionHolder(string path)
        {
            string baseName = System.IO.Path.GetFileNameWithoutExtension(path);
            string name = baseName;
            for (int n = 2; Model.FolderNode.Exists(name); n++)
                name = baseName + "(" + n + ")";
            folder = Model.FolderNode.RootInstance.CreateChild(name);
            System.IO.File.Copy(path, System.IO.Path.Combine(folder.Directory.FullName, Core.AppPaths.DownLoadSettingFile), true);
            Model.DownloadSettings data = folder.Settings.Data;
            data.LoadFrom(folder.Directory);
            data.Name = name;
            data.ParentFolderName = string.Empty;
            folder.Settings.Save();
            IsActive = data.BootAutoStart;
            System.IO.File.Delete(path);
        }
    }
}
