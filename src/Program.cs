using System;

namespace SmashBox
{
    /// <summary>
    /// Hey, you, and - not you either.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// It good!
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // Settings are loaded before the game object is built.
            Settings.Load();
            using (Core game = new Core())
            {
                game.Run();
            }
        }
    }
}
