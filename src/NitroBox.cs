using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace SmashBox
{
    /// <summary>
    /// Volatile!
    /// </summary>
    public class NitroBox : Entity
    {
        private double fuse;

        /// <summary>
        /// Constructs a nitro box.
        /// </summary>
        public NitroBox()
            : base()
        {
            cel = 7;
            texture = Data.boxes;
            animation = "NitroBox Idle";
        }

        /// <summary>
        /// Executes frame logic.
        /// </summary>
        /// <param name="d">The time since the last frame.</param>
        public override void Update(double d)
        {
            base.Update(d);

            // Wahhhhh!
            if (level.Player.Overlaps(this))
            {
                level.Player.Destroy();
                Explode();
            }

            if (fuse > 0)
            {
                animation.Play("NitroBox Fuse");
                fuse -= d;
                // Counts down from 0.1, so nearby blasts chain with a short delay rather than all
                // in one frame.
                if (fuse <= 0)
                    Explode();
            }
        }

        /// <summary>
        /// Draws the debug graphics.
        /// </summary>
        public override void DrawDebug()
        {
            base.DrawDebug();

            // Yellow cross of death
            if (fuse > 0)
            {
                // Shows the blast reach as a cross three boxes wide centred on this 32 pixel box.
                Renderer.ColorBox((int)x - level.camera - 32, (int)y, 96, 32, Color.Yellow);
                Renderer.ColorBox((int)x - level.camera, (int)y - 32, 32, 96, Color.Yellow);
            }
        }

        /// <summary>
        /// Determines whether it blocks the object.
        /// </summary>
        /// <param name="other">The object.</param>
        /// <returns>Whether it blocks it.</returns>
        public override bool Blocks(MovingEntity other)
        {
            return !(other is Player);
        }

        /// <summary>
        /// Respond to being punched.
        /// </summary>
        public override void Punched()
        {
            Explode();
        }

        /// <summary>
        /// Kills itself. Causes an explosion.
        /// </summary>
        private void Explode()
        {
            kill = true;
            Sound.Play("nitro");
            level.Explode(x, y, true);
            level.Gib(x, y, 24, GibType.Glass);
        }

        /// <summary>
        /// Respond to nearby explosions.
        /// </summary>
        public override void Exploded()
        {
            // An already lit fuse is not reset, so repeated blasts cannot delay the explosion.
            if (fuse <= 0)
                fuse = 0.1;
        }

        /// <summary>
        /// Respond to a pressed switch.
        /// </summary>
        /// <param name="number">The trigger number.</param>
        public override void Trigger(int number)
        {
            if (trigger == number)
                Exploded();
        }
    }
}
