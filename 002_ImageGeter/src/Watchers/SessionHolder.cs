namespace Watchers
{
    class SessionHolder
    {
        private Model.FolderNode folder;
        public bool IsActive;
    }
}
