/*
 * Caches one texture wrapper per name. Each wrapper loads a PNG from the Textures folder when it
 * can be read, and falls back to the content pipeline otherwise. Implicit conversions from a name
 * and to a Texture2D let callers pass names wherever textures are expected. Two watchers rescan
 * the folder on any PNG create, rename or change, and reload each cached texture from disk so that
 * edited images replace the live ones.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Input;
using System.Windows.Forms;

namespace SmashBox {
  public class ManagedTexture {

    const string WatchFolder = "Textures";

    static Dictionary<string, ManagedTexture> managed = new Dictionary<string, ManagedTexture>();

    static FileSystemWatcher finder, watcher;

    private string filename;

    private Texture2D texture;

    /// <summary>
    /// Created on the first request and reused afterwards; the dictionary compares names exactly,
    /// so differing case makes separate entries.
    /// </summary>
    public static ManagedTexture Get(string fn) {
      if (!managed.ContainsKey(fn))
        managed[fn] = new ManagedTexture(fn);

      return managed[fn];
    }

    public static implicit operator Texture2D(ManagedTexture t) {
      return t.texture;
    }

    public static implicit operator ManagedTexture(string filename) {
      return Get(filename);
    }

    public int Width { get { return texture.Width; } }
    public int Height { get { return texture.Height; } }

    protected ManagedTexture(string fn) {
      filename = fn;

      // A missing or unreadable file leaves texture null, and only then is the content build
      // loaded.
      LoadFromDisk();
      if (texture == null)
        LoadFromContent();

      Watch();
    }

    /// <summary>
    /// Starts once: the finder reports PNGs created or renamed into place and the watcher changed
    /// ones, and either rescans.
    /// </summary>
    public static void Watch() {
      // Later constructors skip setup through this guard; if the folder was absent on earlier
      // calls, each new texture retries.
      if (watcher != null || !Directory.Exists(WatchFolder))
        return;
      finder = new FileSystemWatcher(WatchFolder, "*.png");
      finder.Created += (sender, e) => Scan();
      finder.Renamed += (sender, e) => Scan();
      finder.EnableRaisingEvents = true;
      watcher = new FileSystemWatcher(WatchFolder, "*.png");
      watcher.Changed += (sender, e) => Scan();
      watcher.EnableRaisingEvents = true;
    }

    public static void Scan() {
      if (Directory.Exists(WatchFolder)) {
        string[] files = Directory.GetFiles(WatchFolder);
        foreach (string path in files) {
          string fn = FileName(path);

          // Files never requested through Get are ignored.
          if (managed.ContainsKey(fn))
            managed[fn].LoadFromDisk();
        }
      }
    }

    /// <summary>
    /// Strips the directory (either slash style) and the extension, e.g. "Textures\\ice.png" gives
    /// "ice". A name with no dot is kept whole.
    /// </summary>
    static string FileName(string path) {
      string p = path.Substring(path.LastIndexOf('/') + 1);
      p = p.Substring(p.LastIndexOf('\\') + 1);
      return p.LastIndexOf('.') < 0 ? p : p.Substring(0, p.LastIndexOf('.'));
    }

    private void LoadFromDisk() {
      try {
        // Any read or decode error is swallowed, so a failed reload keeps the previous texture.
        using (FileStream fs = File.OpenRead(WatchFolder + '/' + filename + ".png"))
          texture = Texture2D.FromStream(Renderer.GraphicsDevice, fs).Premultiply();
      } catch {}
    }

    private void LoadFromContent() { texture = Core.ContentManager.Load<Texture2D>("Textures\\" + filename); }
  }
}
