using System;
using Microsoft.Xna.Framework;

namespace SmashBox
{
    /// <summary>
    /// The splash image shown over everything at start. It holds the title back for two and a
    /// half seconds, then fades out over half a second.
    /// </summary>
    public static class Splash
    {
        const double Shown = 2.5, Fade = 0.5;
        static double time;
        static ManagedTexture image;

        public static bool BlockTitle
        {
            get { return time < Shown; }
        }

        public static void Update(double d)
        {
            time += d;
        }

        public static void Draw()
        {
            if (time >= Shown + Fade)
                return;
            if (image == null)
                image = ManagedTexture.Get("splash");
            float alpha = (float)(1 - Math.Max(0, time - Shown) / Fade);
            Renderer.SpriteBatch.Draw(image, new Rectangle(0, 0, Renderer.ScreenWidth, Renderer.ScreenHeight), Color.White * alpha);
            Renderer.EndBatch();
        }
    }
}
