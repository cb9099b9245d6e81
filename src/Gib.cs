using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SmashBox
{
    /// <summary>
    /// A bit of debris flung out when something breaks; it spins and falls until it leaves the
    /// screen.
    /// </summary>
    public class Gib : Particle
    {
        GibType type;

        public Gib(GibType type)
        {
            this.type = type;
            h = Core.random.Next(-120, 121);
            v = Core.random.Next(-320, -80);
            g = 900;
            t = Core.random.Next(-16, 17);
            flip = Core.random.Next(2) == 1;
        }

        public override void Update(double d)
        {
            base.Update(d);
            if (y > 248 || x - level.camera < -16 || x - level.camera > 440)
                kill = true;
        }

        /// <summary>
        /// Debris cels are 8 pixels square, one for each GibType along the top row of the sheet.
        /// </summary>
        public override void Draw()
        {
            Renderer.SpriteBatch.Draw(Data.debris, new Vector2((int)x - level.camera, (int)y), new Rectangle((int)type * 8, 0, 8, 8),
                Color.White, (float)a, new Vector2(4, 4), 1f, flip ? SpriteEffects.FlipHorizontally : SpriteEffects.None, 0.7f);
        }
    }
}
