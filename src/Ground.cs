using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SmashBox
{
    /// <summary>
    /// A solid column of ground 32 pixels wide, from its y down past the bottom of the screen.
    /// </summary>
    public class Ground : Entity
    {
        public Ground()
        {
            h = 240;
            z = 0.45f;
            texture = Data.ground;
        }

        /// <summary>
        /// Neither explosions nor spikes remove it.
        /// </summary>
        public override bool Destroy()
        {
            return false;
        }

        public override void Draw()
        {
            if (x - level.camera < -32 || x - level.camera > 424)
                return;
            for (int top = (int)y; top < 240; top += 32)
                Renderer.SpriteBatch.Draw(texture, new Rectangle((int)x - level.camera, top, 32, 32), new Rectangle(0, 0, 32, 32),
                    Color.White, 0, Vector2.Zero, SpriteEffects.None, z);
        }
    }
}
