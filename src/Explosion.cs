using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace SmashBox
{
    /// <summary>
    /// Rad effect. Said no ten-year-old ever!
    /// </summary>
    public class Explosion : Particle
    {
        private Animation animation;

        /// <summary>
        /// Constructs an explosion.
        /// </summary>
        /// <param name="name">The name of the animation.</param>
        public Explosion(string name)
            : base()
        {
            // Non-looping, so the particle removes itself when the animation ends.
            animation = new Animation(name)
            {
                looping = false,
                fps = this.fps
            };
        }

        /// <summary>
        /// Executes frame logic.
        /// </summary>
        /// <param name="delta">The frame offset.</param>
        public override void Update(double delta)
        {
            animation.Update(delta);
            // fps is copied after each update so changes set after construction, such as fps = 30
            // on punch effects, take effect.
            animation.fps = this.fps;

            kill = animation.finished;
        }

        /// <summary>
        /// Renders it.
        /// </summary>
        public override void Draw()
        {
            // The explosions sheet is read as 8 columns of 64 by 64 cels; cel 10 is at column 2,
            // row 1.
            Renderer.SpriteBatch.Draw(Data.explosions, new Rectangle((int)x - level.camera - 32, (int)y - 32, 64, 64), new Rectangle((animation.cel % 8) * 64, (animation.cel / 8) * 64, 64, 64), Color.White, 0f, Vector2.One * 0.5f, flip ? SpriteEffects.FlipHorizontally : SpriteEffects.None, 0.8f);
        }
    }
}
