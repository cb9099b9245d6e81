/*
 * Defines level objects whose behaviour is driven by the player's position and the level's active
 * power triggers, plus a screen fade controller. MiteBox builds up time while the player stands on
 * it and crumbles once that time passes a threshold. GreasySteelBox cannot be destroyed and only
 * clangs when punched. Lifter moves vertically only while level.powers contains its trigger,
 * reversing at obstacles, the level top or the floor. Transition is a static state machine that
 * fades a black overlay on or off and runs one queued callback when the fade completes. Fade and
 * FadeTo chain two such steps through private callbacks.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SmashBox
{
    public class MiteBox : Entity
    {
        /// <summary>
        /// Seconds of standing needed before a box crumbles; the value is shared by every MiteBox.
        /// </summary>
        private static double mitetime = 0.64;
        private double mites;
        public bool crumbling;
        public MiteBox()
        {
            cel = 0;
            texture = Data.boxes;
            animation = "MiteBox Idle";
        }
        public override void Update(double delta)
        {
            base.Update(delta);
            // The check only runs while the player is horizontally within 32 pixels left to 64
            // pixels right of the box's x.
            if (level.Player.x > x - 32 && level.Player.x < x + 64)
            {
                bool b = false;
                int c = 0; Entity[] es = null;
                level.GetBucket((int)x, ref c, ref es);
                for (int i = 0; i < c; i++)
                {
                    Entity e = es[i];
                    // If another blocking entity lies under the player's feet, the player counts
                    // as standing on it, and the box gains no time; MiteBox, Terrain and RotBox
                    // neighbours are excluded from this test.
                    if (e != this && e.Blocks(level.Player) && !(e is MiteBox) && !(e is Terrain) && !(e is RotBox) && e.Overlaps(level.Player.x, level.Player.y + level.Player.h, level.Player.w, 1))
                    {
                        b = true;
                    }
                }
                // Time only accumulates and never resets, so short separate stands add up.
                if (!b && Overlaps(level.Player.x, level.Player.y + level.Player.h, level.Player.w, 1))
                {
                    mites += delta;
                }
            }
            // Past the threshold, Blocks returns false, so the player falls through while the
            // crumble plays, and the box is removed once the animation finishes.
            if (mites > mitetime)
            {
                animation.Play("MiteBox Crumble", 24); crumbling = true;
                if (animation.finished) kill = true;
            }
            else if (mites > 0)
                animation.Play("MiteBox Crumbling");
        }
        public override void DrawEdit()
        {
            Renderer.DrawCel(Data.boxes, (int)x - level.camera, (int)y, 4, z);
        }
        public override int RingCel() { return 4; }
        public override bool Destroy()
        {
            Sound.Play("boxbreak");
            kill = true; level.Gib(x, y, 24, GibType.Box);
            return true;
        }
        public override bool Blocks(MovingEntity other)
        {
            return mites <= mitetime;
        }
        public override void Punched()
        {
            Destroy();
        }
    }
    public class GreasySteelBox : MovingEntity, IPushable
    {
        public GreasySteelBox()
        {
            cel = 10;
            texture = Data.boxes;
        }
        public override bool Destroy()
        {
            return false;
        }
        public override void Punched()
        {
            Sound.Play("metal clang");
        }
    }
    public class Lifter : MovingEntity
    {
        private bool up;
        public Lifter()
        {
            h = 16; z = 0.4f;
            cel = 88;
            texture = Data.items;
            animation = "Platform Up";
        }
        public override bool Destroy()
        {
            return false;
        }
        public override void Update(double d)
        {
            base.Update(d);
            bool powered = level.powers.Contains(trigger);
            if (powered)
            {
                if (up)
                {
                    // A carried stuck entity is folded into the lifter's height and parked far
                    // away, so the scan below starts above it and does not find it; both are
                    // restored afterwards.
                    if (stuck != null) { y -= stuck.h; stuck.y = -1024; }
                    MovingEntity s = this;
                    // Walks up the stack through the 1-pixel strip above each entity: moving
                    // entities extend the chain, a fixed entity stops the rise, and empty space
                    // ends the walk.
                    do
                    {
                        Entity next = null;
                        int c = 0; Entity[] es = null;
                        level.GetBucket((int)x, ref c, ref es);
                        for (int i = 0; i < c; i++)
                        {
                            Entity e = es[i];
                            if (e != this && e.Overlaps(s.x, s.y - 1, s.w, 1))
                            {
                                next = e;
                                break;
                            }
                        }
                        if (next is MovingEntity)
                        {
                            s = next as MovingEntity;
                        }
                        else if (next != null)
                        {
                            up = false;
                        }
                        if (next == null || !(next is MovingEntity))
                        {
                            s = null;
                        }
                    } while (s != null);
                    if (stuck != null) { y += stuck.h; stuck.y = y - stuck.h; }
                    // Reaching the top of the level turns the lifter downward; landing on a floor
                    // turns it back up.
                    if (y < 0)
                    {
                        up = false;
                    }
                }
                else if (floor)
                {
                    up = true;
                }
                yv = (up ? -64 : 64);
            }
            else yv = 0;
            animation.Loop(!powered ? "Platform Vertical Unpowered" : up ? "Platform Up" : "Platform Down");
        }
        /// <summary>
        /// With nothing stuck to it, the lifter blocks the player only when the player moves
        /// straight down onto it, is not drop-jumping, and has its bottom less yt within 4 pixels
        /// of the lifter's top. It always blocks other entities.
        /// </summary>
        public override bool Blocks(MovingEntity other, int x, int y)
        {
            if (stuck == null && other is Player)
            {
                if (x == 0 && y > 0)
                {
                    return (!(other is Player) || (other as Player).downjump <= 0) && other.y + other.h - other.yt <= this.y + 4;
                }
                else return false;

            }
            return true;
        }
    }
    public class Transition
    {
        /// <summary>
        /// The fired flag makes each fade run its callback once, even though Update keeps being
        /// called afterwards.
        /// </summary>
        public static bool fired = false;
        public static bool fadeToOn = false;
        static VoidDelegate del, to, mid, end;
        static double step = 0;
        public static void FadeOn(VoidDelegate Del)
        {
            fadeToOn = true;
            fired = false;
            del = Del;
        }
        public static void FadeOff(VoidDelegate Del)
        {
            fadeToOn = false;
            fired = false;
            del = Del;
        }
        /// <summary>
        /// Starts from a clear screen, fades to black, then OnTo fades back off and runs Del when
        /// the screen is clear again.
        /// </summary>
        public static void FadeTo(VoidDelegate Del)
        {
            fadeToOn = true;
            fired = false;
            step = 0;
            del = OnTo;
            to = Del;
        }
        static void OnTo()
        {
            FadeOff(to);
            to = null;
        }
        /// <summary>
        /// Fades to black, runs mid while the screen is covered, then fades back and runs end.
        /// </summary>
        public static void Fade(VoidDelegate mid, VoidDelegate end)
        {
            Transition.mid = mid;
            Transition.end = end;
            FadeOn(MidFade);
        }
        static void MidFade()
        {
            if (mid != null) mid();
            FadeOff(end);
        }
        public static void Update(double d)
        {
            // The overlay opacity moves toward 1 or 0 through Extensions.To, with d * 8 as the
            // per-update amount.
            step = Extensions.To(step, fadeToOn ? 1 : 0, d * 8);
            if (!fired)
                if ((fadeToOn && step >= 1) || (!fadeToOn && step <= 0))
                {
                    fired = true;
                    if (del != null) del();
                }
        }
        public static void Draw()
        {
            Renderer.ColorBox(0, 0, Renderer.ScreenWidth, Renderer.ScreenHeight, new Color(0, 0, 0, (float)step), 1f);
            Renderer.EndBatch();
        }
    }
}
