using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace SmashBox
{
    /// <summary>
    /// A box that crumbles shortly after being stood on.
    /// </summary>
    public class RotBox : Entity
    {
        /// <summary>
        /// Seconds a box can be stood on before it starts to crumble; also the point past which it
        /// stops blocking.
        /// </summary>
        private static double rottime = 0.24;
        private double rot;

        public bool crumbling;

        /// <summary>
        /// Constructs a rotting box.
        /// </summary>
        public RotBox()
            : base()
        {
            cel = 5;
            texture = Data.boxes;
            animation = "RotBox Idle";
        }

        /// <summary>
        /// Executes frame logic.
        /// </summary>
        /// <param name="delta">The time since the last frame.</param>
        public override void Update(double delta)
        {
            base.Update(delta);

            // Fragile, weak, human. My body is beginning to decay
            if (rot > 0)
                rot += delta;
            else if (level.Player.x > x - 32 && level.Player.x < x + 64)
            {
                // A box does not start rotting if something other than a rot box or terrain also
                // sits under the player's feet, so standing across a solid block and this box
                // keeps it intact.
                bool blockade = false;
                int count = 0;
                Entity[] bucket = null;
                level.GetBucket((int)x, ref count, ref bucket);
                for (int i = 0; i < count; i++)
                {
                    Entity entity = bucket[i];
                    // The probe is a 2 pixel strip just below the player's feet.
                    if (!(entity is RotBox) && !(entity is Terrain) && entity.Overlaps(level.Player.x, level.Player.y + level.Player.h, level.Player.w, 2)) blockade = true;
                }
                if (!blockade && Overlaps(level.Player.x, level.Player.y + level.Player.h, level.Player.w, 2)) // You wish you had landed standing on your feet!
                    rot += delta;
            }

            // Accelerated aging
            if (rot > rottime)
            {
                animation.Play("RotBox Crumble", 24);
                crumbling = true;
                if (animation.finished)
                    kill = true;
            }
            else if (rot > 0)
                animation.Play("RotBox Crumbling");
        }

        /// <summary>
        /// Kills the object.
        /// </summary>
        public override bool Destroy()
        {
            Sound.Play("boxbreak");
            kill = true;
            level.Gib(x, y, 24, GibType.Box);
            return true;
        }

        /// <summary>
        /// Determines whether it blocks the object.
        /// </summary>
        /// <param name="other">The object.</param>
        /// <returns>Whether it blocks it.</returns>
        public override bool Blocks(MovingEntity other)
        {
            // Stays solid while rotting and stops blocking only after the crumble starts.
            return rot <= rottime;
        }

        /// <summary>
        /// Respond to being punched.
        /// </summary>
        public override void Punched()
        {
            Destroy();
        }
    }
}
