/*
 * A thin hazard that must rest on something below it, breaking into metal gibs if nothing supports
 * it above the floor line, and that destroys entities touching its top while its trigger number is
 * powered.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;

namespace SmashBox
{
    public class Spikes : Entity
    {
        bool powered;
        public bool moving;

        public Spikes()
        {
            // Eight pixels tall for collisions, with the sprite drawn 24 pixels above its
            // position.
            h = 8;
            z = .4f;
            cel = 48;
            offset = 24;
            this.texture = Data.items;
            this.animation = "Spikes Idle";
            animation.fps = 30;
        }

        public override bool Destroy() { return false; }
        public override bool Blocks(MovingEntity other) { return false; }

        public override void Update(double d)
        {
            base.Update(d);

            powered = level.powers.Contains(trigger);

            animation.Loop(powered ? "Spikes Idle" : "Spikes Unpowered");

            int n = 0;
            Entity[] bucket = null;

            level.GetBucket((int)x, ref n, ref bucket);

            // Support is only checked when y + h is above 224; the strip tested is one pixel tall
            // directly under the spikes.
            if (y + h < 224)
            {
                bool supported = false;
                for (int i = 0; i < n; i++)
                    if (bucket[i].Overlaps(x, y + h, w, 1))
                    {
                        supported = true;
                        break;
                    }
                if (!supported)
                {
                    kill = true;
                    level.Gib(x, y, 24, GibType.Metal);
                }
            }

            if (powered)
            {
                for (int i = 0; i < n; i++)
                {
                    Entity e = bucket[i];
                    if (e is Spikes)
                        continue;

                    // The top strip is inset 2 pixels on each side and spans one pixel above and
                    // one into the spikes; moving entities only count when not rising.
                    if (e.Overlaps(x + 2, y - 1, 28, 2))
                    {
                        MovingEntity me = e as MovingEntity;
                        if (!(e is MovingEntity) || me.yv >= 0)
                        {
                            // A BoomBox explodes instead; others play the sound only when not
                            // already killed and Destroy accepts.
                            if (e is BoomBox)
                                e.Exploded();
                            else
                                if (!e.kill && e.Destroy())
                                    Sound.Play("spikes");
                        }
                    }
                }
            }
        }
    }
}
