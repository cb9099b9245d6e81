using Microsoft.Xna.Framework.Audio;

namespace SmashBox
{
    /// <summary>
    /// Two looping tracks, Content/Music/title.wav and game.wav, both always playing: the one
    /// GameMusic selects fades up to the Settings.musicVolume volume and the other fades out.
    /// </summary>
    public static class Music
    {
        public static bool GameMusic;
        internal static SoundEffectInstance title, game;

        public static void Preload()
        {
            title = Track("title");
            game = Track("game");
        }

        static SoundEffectInstance Track(string name)
        {
            SoundEffectInstance track = SoundEffect.FromFile("Content/Music/" + name + ".wav").CreateInstance();
            track.IsLooped = true;
            track.Volume = 0;
            track.Play();
            return track;
        }

        /// <summary>
        /// A full fade takes half a second.
        /// </summary>
        public static void Update(double d)
        {
            title.Volume = (float)((double)title.Volume).To(GameMusic ? 0 : Settings.musicVolume, d * 2);
            game.Volume = (float)((double)game.Volume).To(GameMusic ? Settings.musicVolume : 0, d * 2);
        }
    }
}
