/*
 * Base class for level objects: it holds a position and size in pixels, overlap tests,
 * sprite-sheet drawing relative to the level camera, and default reactions to punches, explosions
 * and blocking that subclasses override. Entities are saved as compact Atom lists of type name, x,
 * y and an optional trigger, and Spawn rebuilds them from such a list by matching the type name,
 * so Clone is a round trip through that form. ByNumber maps a numeric palette index to a new
 * entity.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace SmashBox
{
    public class Entity
    {
        public double x, y;
        public int w = 32, h = 32;

        public ManagedTexture texture;
        public Animation animation;

        /// <summary>
        /// Set to mark the entity for removal; the default Destroy only sets this.
        /// </summary>
        public bool kill;
        public Level level;

        /// <summary>
        /// Index of the 32x32 cell drawn from the texture sheet; Update copies it from the
        /// animation when there is one.
        /// </summary>
        public int cel = 0;
        public bool flip;
        /// <summary>
        /// Values below zero mean no trigger, and only zero or above is saved.
        /// </summary>
        public int trigger = -1;
        /// <summary>
        /// Pixels the sprite is drawn above its y position.
        /// </summary>
        public int offset = 0;

        /// <summary>
        /// Base draw layer depth, lowered slightly by y when drawing.
        /// </summary>
        public float z = .5f;

        public double HCenter { get { return x + w * .5; } }
        public double VCenter { get { return y + h * .5; } }

        public Rectangle Box { get { return new Rectangle((int)x, (int)y, w, h); } }

        public virtual bool Overlaps(Entity other)
        {
            return Overlaps(other.x, other.y, other.w, other.h);
        }
        /// <summary>
        /// Treats each box as covering whole pixels with inclusive right and bottom edges,
        /// truncating to int, so touching edges do not overlap: a box at x = 0 with w = 32 spans 0
        /// to 31 and misses one starting at 32.
        /// </summary>
        public bool Overlaps(double x, double y, double w, double h)
        {
            return (int)(this.x + this.w - 1) >= (int)x &&
                (int)(this.y + this.h - 1) >= (int)y &&
                (int)this.x <= (int)(x + w - 1) &&
                (int)this.y <= (int)(y + h - 1);
        }

        public virtual void Update(double d)
        {
            if (animation == null)
                return;
            animation.Update(d);
            cel = animation.cel;
        }

        public virtual void Draw() { Draw(cel, (int)x, (int)y); }
        protected void Draw(int cel, int x, int y)
        {
            // Positions are camera-relative; anything left of -32 or right of 424 on screen is
            // skipped.
            int camera = level.camera;
            if (x - camera < -32 || x - camera > 424)
                return;

            // Cells run left to right, 32 pixels each, across the sheet's width: with a 256-pixel
            // sheet there are 8 per row, so cel 13 reads from (160, 32).
            int ncels = texture.Width / 32;
            Renderer.SpriteBatch.Draw(texture, new Rectangle(x - level.camera, y - offset, 32, 32),
                new Rectangle((cel % ncels) * 32, (cel / ncels) * 32, 32, 32),
                Color.White, 0, Vector2.Zero, flip ? SpriteEffects.FlipHorizontally : SpriteEffects.None,
                z - y * .0001f); // Small adjustment to z so that lower entities are in front of
            // higher entities.
            if (Core.Debug)
                DrawDebug();
        }
        public virtual void DrawDebug()
        {
            // The debug box is drawn at y without the sprite offset, showing the collision box.
            Renderer.ColorBox((int)x - level.camera, (int)y, w, h, new Color(0, 0, 1, .64f), 1);
        }
        public virtual void DrawEdit()
        {
            Draw();
        }

        public virtual int RingCel()
        {
            return cel;
        }

        public virtual bool Destroy()
        {
            kill = true;
            return true;
        }

        public virtual bool Blocks(MovingEntity other)
        {
            return true;
        }
        /// <summary>
        /// The position-aware overload falls back to the plain check unless a subclass overrides
        /// it.
        /// </summary>
        public virtual bool Blocks(MovingEntity other, int x, int y)
        {
            return Blocks(other);
        }
        public virtual void Punched() { }
        public virtual void Exploded() { Destroy(); }
        public virtual void Trigger(int number) { }

        /// <summary>
        /// Builds the compact saved form: type name, x, y and, when set, the trigger, all as
        /// strings.
        /// </summary>
        public Atom Atom
        {
            get
            {
                List<Atom> l = new List<Atom>()
                {
                    new Atom() { value = this.GetType().Name },
                    new Atom() { value = this.x.ToString() },
                    new Atom() { value = this.y.ToString() },
                };
                if (trigger >= 0)
                    l.Add(new Atom() { value = this.trigger.ToString() });
                return new Atom() { value = l, compact = true };
            }
        }
        /// <summary>
        /// Only what the saved form holds survives: type, position snapped to 8 pixels and trigger;
        /// level and other state are not copied.
        /// </summary>
        public Entity Clone()
        {
            return Entity.Spawn(Atom);
        }
        public static Entity Spawn(Atom atom)
        {
            // Unrecognized names fall through to a plain Entity.
            string type = (string)atom[0];
            Entity e;
            if (type == "Player")
                e = new Player();
            else if (type == "Box")
                e = new Box();
            else if (type == "BoomBox")
                e = new BoomBox();
            else if (type == "GreasyBox")
                e = new GreasyBox();
            else if (type == "GreasySteelBox")
                e = new GreasySteelBox();
            else if (type == "InvisiBox")
                e = new InvisiBox();
            else if (type == "MiteBox")
                e = new MiteBox();
            else if (type == "NitroBox")
                e = new NitroBox();
            else if (type == "RotBox")
                e = new RotBox();
            else if (type == "SteelBox")
                e = new SteelBox();
            else if (type == "SteelInvisiBox")
                e = new SteelInvisiBox();
            else if (type == "ToughBox")
                e = new ToughBox();
            else if (type == "TrickBox")
                e = new TrickBox();
            else if (type == "Battery")
                e = new Battery();
            else if (type == "Jelly")
                e = new Jelly();
            else if (type == "Spring")
                e = new Spring();
            else if (type == "Spikes")
                e = new Spikes();
            else if (type == "Button")
                e = new Button();
            else if (type == "Platform")
                e = new Platform();
            else if (type == "Dropper")
                e = new Dropper();
            else if (type == "Mover")
                e = new Mover();
            else if (type == "Lifter")
                e = new Lifter();
            else if (type == "Ice")
                e = new Ice();
            else if (type == "Goo")
                e = new Goo();
            else if (type == "Emblem")
                e = new Emblem();
            else if (type == "Plug")
                e = new Plug();
            else if (type == "Ground")
                e = new Ground();
            else
                e = new Entity();

            e.x = atom[1];
            e.y = atom[2];
            // Snaps coordinates down to a multiple of 8: 21 becomes 16. For negatives the
            // remainder is negative, so -3 becomes 0.
            e.x -= e.x % 8;
            e.y -= e.y % 8;
            // The fourth element, when present, is the trigger number.
            if (atom.List.Count > 3)
                e.trigger = atom[3];
            return e;
        }
        /// <summary>
        /// Numbers 1 to 24 each create one entity type; Player, Emblem and Ground have no number,
        /// and any other number returns null.
        /// </summary>
        public static Entity ByNumber(int number)
        {
            if (number == 1)
                return new Box();
            else if (number == 2)
                return new ToughBox();
            else if (number == 3)
                return new MiteBox();
            else if (number == 4)
                return new RotBox();
            else if (number == 5)
                return new SteelBox();
            else if (number == 6)
                return new TrickBox();
            else if (number == 7)
                return new GreasyBox();
            else if (number == 8)
                return new GreasySteelBox();
            else if (number == 9)
                return new InvisiBox();
            else if (number == 10)
                return new SteelInvisiBox();
            else if (number == 11)
                return new BoomBox();
            else if (number == 12)
                return new NitroBox();
            else if (number == 13)
                return new Battery();
            else if (number == 14)
                return new Jelly();
            else if (number == 15)
                return new Spring();
            else if (number == 16)
                return new Spikes();
            else if (number == 17)
                return new Button();
            else if (number == 18)
                return new Platform();
            else if (number == 19)
                return new Dropper();
            else if (number == 20)
                return new Mover();
            else if (number == 21)
                return new Lifter();
            else if (number == 22)
                return new Ice();
            else if (number == 23)
                return new Goo();
            else if (number == 24)
                return new Plug();
            return null;
        }
    }
}
