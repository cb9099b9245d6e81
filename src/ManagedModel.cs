/*
 * Caches 3D models by name so each name is loaded once, converting implicitly from a name string
 * and to the XNA Model. A new instance first calls LoadFromDisk and falls back to the content
 * manager when that leaves no model. Scan looks through the Models folder and calls LoadFromDisk
 * again for any cached model whose file name matches.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework.Graphics;

namespace SmashBox
{
    public class ManagedModel
    {
        const string WatchFolder = "Models";
        static Dictionary<string, ManagedModel> managed = new Dictionary<string, ManagedModel>();

        string filename;
        Model model;

        /// <summary>
        /// The first request for a name constructs and loads it; later requests return the same
        /// instance.
        /// </summary>
        public static ManagedModel Get(string fn)
        {
            if (!managed.ContainsKey(fn))
                managed[fn] = new ManagedModel(fn);
            return managed[fn];
        }
        public static implicit operator Model(ManagedModel m)
        {
            return m.model;
        }
        public static implicit operator ManagedModel(string filename)
        {
            return ManagedModel.Get(filename);
        }
        protected ManagedModel(string fn)
        {
            this.filename = fn;
            LoadFromDisk();
            if (model == null)
                LoadFromContent();
        }


        static FileSystemWatcher finder;
        static FileSystemWatcher watcher;

        public static void Watch()
        {
        }
        public static void Scan()
        {
            if (Directory.Exists(WatchFolder))
            {
                string[] files = Directory.GetFiles(WatchFolder);
                foreach (string file in files)
                {
                    string name = FileName(file);
                    // Matching is by bare name, so files differing only in extension map to the
                    // same model.
                    if (ManagedModel.managed.ContainsKey(name))
                        ManagedModel.managed[name].LoadFromDisk();
                }
            }
        }


        /// <summary>
        /// Strips both slash kinds and the extension; a name with no dot is kept whole.
        /// </summary>
        static string FileName(string path)
        {
            // For example, "Models/sub\ship.fbx" gives "ship".
            string name = path.Substring(path.LastIndexOf('/') + 1);
            name = name.Substring(name.LastIndexOf('\\') + 1);
            return name.LastIndexOf('.') < 0 ? name : name.Substring(0, name.LastIndexOf('.'));
        }


        void LoadFromDisk() { }
        void LoadFromContent()
        {
            this.model = Core.ContentManager.Load<Model>(this.filename);
        }
    }
}
