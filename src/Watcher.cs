using System.IO;

namespace SmashBox
{
    /// <summary>
    /// Reports files in one folder through its delegates.
    /// </summary>
    public class Watcher
    {
        FileSystemWatcher finder;
        FileSystemWatcher watcher;

        string folder = "";
        string ext = "";

        public VoidDelegate FolderDeleted;
        public StringDelegate ItemDeleted;
        public StringDelegate ItemAdded;

        public Watcher(string folder, string extension)
        {
            this.folder = folder;
            this.ext = extension;
        }

        public void Start()
        {
        }

        public void Stop()
        {
            watcher = null;
            finder = null;
        }

        /// <summary>
        /// Calls ItemAdded for every file without filtering by extension; ItemAdded must be set or
        /// the call throws.
        /// </summary>
        public void Scan()
        {
            if (!Directory.Exists(folder))
                return;
            string[] files = Directory.GetFiles(folder);
            foreach (string file in files)
                ItemAdded.Invoke(file);
        }
    }
}
