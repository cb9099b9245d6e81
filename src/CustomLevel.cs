/*
 * Keeps a shared list of custom level file paths in step with a folder watcher over "Levels/" for
 * "lvl" files, and passes each addition, deletion and folder removal on to whatever handlers are
 * attached to the static delegates.
 */
using System.Collections.Generic;
using System.Linq;

namespace SmashBox
{
    public class CustomLevel
    {
        public static List<Atom> atoms = new List<Atom>();
        public string filename = "";
        public string name = "";
        public string author = "";
        public Atom atom;

        public static StringDelegate CustomAdded;
        public static StringDelegate CustomDeleted;
        public static VoidDelegate CustomRazed;

        private static Watcher watcher = null;
        public static List<string> filepaths = new List<string>();

        static void AddCustom(string path)
        {
            // A duplicate path is not stored twice, but CustomAdded is still raised for it.
            if (!filepaths.Contains(path))
                filepaths.Add(path);
            if (CustomAdded != null)
                CustomAdded(path);
        }

        static void DelCustom(string path)
        {
            filepaths.RemoveAll(c => c == path);
            if (CustomDeleted != null)
                CustomDeleted(path);
        }

        static void RazeCustom()
        {
            filepaths.Clear();
            if (CustomRazed != null)
                CustomRazed();
        }

        public static void Watch()
        {
            // Only the first call creates a watcher; the handlers are attached before Scan and
            // Start, so any items those calls report reach the list.
            if (watcher == null)
            {
                watcher = new Watcher("Levels/", "lvl");
                watcher.ItemAdded += AddCustom;
                watcher.ItemDeleted += DelCustom;
                watcher.FolderDeleted += RazeCustom;
                watcher.Scan();
                watcher.Start();
            }
        }

        public static void SetCustomLevelFiles(List<string> list)
        {
            filepaths = list;
        }

        public static string FriendlyName(string path)
        {
            // Cuts everything up to the last '/' or backslash, then the extension from the last
            // '.': "Levels/sub\Box.lvl" gives "Box"; a name with no '.' makes Substring throw.
            string s = path.Substring(path.LastIndexOf('/') + 1);
            s = s.Substring(s.LastIndexOf('\\') + 1);
            return s.Substring(0, s.LastIndexOf('.'));
        }
    }
}
