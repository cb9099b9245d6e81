using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework.Audio;

namespace SmashBox
{
    /// <summary>
    /// Sound effects, one WAV file each in Content/Sounds named as they are played. Every play
    /// gets its own instance, kept at the Settings.sound volume until it ends.
    /// </summary>
    public static class Sound
    {
        const string Folder = "Content/Sounds";
        static Dictionary<string, SoundEffect> effects = new Dictionary<string, SoundEffect>();
        internal static List<SoundEffectInstance> playing = new List<SoundEffectInstance>();

        public static void Preload()
        {
            foreach (string path in Directory.GetFiles(Folder, "*.wav"))
                effects[Path.GetFileNameWithoutExtension(path)] = SoundEffect.FromFile(path);
        }

        public static void Play(string name)
        {
            SoundEffectInstance instance = effects[name].CreateInstance();
            instance.Volume = (float)Settings.sound;
            // With every voice busy the sound is dropped.
            try
            {
                instance.Play();
            }
            catch (InstancePlayLimitException)
            {
                instance.Dispose();
                return;
            }
            playing.Add(instance);
        }

        public static void UpdateAll(double d)
        {
            for (int i = playing.Count - 1; i >= 0; i--)
            {
                if (playing[i].State == SoundState.Stopped)
                {
                    playing[i].Dispose();
                    playing.RemoveAt(i);
                }
                else
                    playing[i].Volume = (float)Settings.sound;
            }
        }
    }
}
