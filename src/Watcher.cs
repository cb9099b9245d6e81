/*
 * Watches a folder for files with one extension and reports them through delegates: ItemAdded and
 * ItemDeleted with full paths, and FolderDeleted when the folder itself is removed. Scan reports
 * every file already in the folder through ItemAdded. Start and Scan both do nothing when the
 * folder does not exist.
 */
using System.IO;

namespace SmashBox
{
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

        /// <summary>
        /// The watcher reports files with the extension as they are created or deleted, and the
        /// finder watches the folder's parent for the folder itself being deleted.
        /// </summary>
        public void Start()
        {
            if (!Directory.Exists(folder))
                return;
            // The filter adds the dot, so the extension is passed without one.
            watcher = new FileSystemWatcher(folder, "*." + ext);
            watcher.Created += (sender, e) => ItemAdded(e.FullPath);
            watcher.Deleted += (sender, e) => ItemDeleted(e.FullPath);
            watcher.EnableRaisingEvents = true;

            // Trailing slashes are trimmed so GetDirectoryName returns the parent rather than the
            // folder itself.
            string path = Path.GetFullPath(folder).TrimEnd('/', '\\');
            finder = new FileSystemWatcher(Path.GetDirectoryName(path), Path.GetFileName(path));
            finder.NotifyFilter = NotifyFilters.DirectoryName;
            finder.Deleted += (sender, e) => FolderDeleted();
            finder.EnableRaisingEvents = true;
        }

        public void Stop()
        {
            watcher = null;
            finder = null;
        }

        public void Scan()
        {
            if (!Directory.Exists(folder))
                return;
            // No pattern is given here, so files of any extension are reported.
            string[] files = Directory.GetFiles(folder);
            foreach (string file in files)
                ItemAdded.Invoke(file);
        }
    }
}
