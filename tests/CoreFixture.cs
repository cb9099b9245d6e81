using System;
using System.IO;
using System.Reflection;
using SmashBox;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SmashBox.Tests
{
    /// <summary>
    /// One Core for the whole run, started as Program.Main starts it, with the repository root as
    /// the working directory. The player's settings and progress files are put back afterwards.
    /// </summary>
    public class CoreFixture : IDisposable
    {
        public Core Core;
        string settings, progress;

        public CoreFixture()
        {
            string root = AppContext.BaseDirectory;
            while (!Directory.Exists(Path.Combine(root, "Content")))
                root = Path.GetDirectoryName(root);
            Directory.SetCurrentDirectory(root);
            settings = File.Exists("settings") ? File.ReadAllText("settings") : null;
            progress = File.Exists("progress") ? File.ReadAllText("progress") : null;
            File.Delete("settings");
            File.Delete("progress");

            Settings.Load();
            Core = new Core();
            // Past the splash, which holds the title back for its first seconds.
            Seconds(3.2);
        }

        /// <summary>
        /// Runs whole frames of the game loop, a sixtieth of a second each: the reset keeps the
        /// loop from catching up on the time the test itself took. After each frame, as MonoGame's
        /// own run loop does, the graphics work that other threads queued for this one is run.
        /// </summary>
        public void Seconds(double seconds)
        {
            for (int i = 0; i < seconds * 60; i++)
            {
                Core.ResetElapsedTime();
                Core.RunOneFrame();
                queued.Invoke(null, null);
            }
        }

        static MethodInfo queued = typeof(Microsoft.Xna.Framework.Game).Assembly
            .GetType("Microsoft.Xna.Framework.Threading").GetMethod("Run", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static);

        public void Dispose()
        {
            Restore("settings", settings);
            Restore("progress", progress);
        }

        static void Restore(string path, string text)
        {
            if (text == null)
                File.Delete(path);
            else
                File.WriteAllText(path, text);
        }
    }

    [CollectionDefinition("Core")]
    public class CoreCollection : ICollectionFixture<CoreFixture> { }
}
