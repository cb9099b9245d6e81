using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SmashBox
{
    /// <summary>
    /// The editor's brush ring: twelve blocks, or twelve items, laid around the screen's centre.
    /// The target is the choice that the mouse, or the right stick, points at; choice 0 is at the
    /// top and the rest follow clockwise.
    /// </summary>
    public class Ring
    {
        public bool open;
        public bool items;
        public int target;

        /// <summary>
        /// Brushes 1 to 24 in the numbering of Entity.ByNumber: blocks first, then items.
        /// </summary>
        Entity[] templates = Enumerable.Range(1, 24).Select(Entity.ByNumber).ToArray();

        public void Update(double d)
        {
            if (!open)
                return;
            Vector2 direction = Pad.Default.RS;
            // The mouse steers once the stick is let go and it is 8 game pixels from the centre.
            if (direction.Length() < 0.5f)
                direction = new Vector2((float)(Input.MouseX - 212 * Renderer.PixelScale), (float)(Input.MouseY - 120 * Renderer.PixelScale))
                    / (float)(8 * Renderer.PixelScale);
            if (direction.Length() >= 0.5f)
                target = ((int)Math.Round(Math.Atan2(direction.X, -direction.Y) / (Math.PI / 6)) + 12) % 12;
        }

        /// <summary>
        /// Draws at full resolution around x, y in screen pixels, scaled up as the game image is.
        /// </summary>
        public void Draw(int x, int y)
        {
            if (!open)
                return;
            double scale = Renderer.PixelScale;
            int size = (int)(32 * scale);
            for (int i = 0; i < 12; i++)
            {
                Entity choice = templates[(items ? 12 : 0) + i];
                int cel = choice.RingCel(), columns = choice.texture.Width / 32;
                int left = x + (int)(Math.Sin(i * Math.PI / 6) * 88 * scale) - size / 2;
                int top = y - (int)(Math.Cos(i * Math.PI / 6) * 88 * scale) - size / 2;
                if (i == target)
                    Renderer.ColorBox(left - size / 8, top - size / 8, size + size / 4, size + size / 4, Font.accentcolor, 0.5f);
                Renderer.SpriteBatch.Draw(choice.texture, new Rectangle(left, top, size, size), new Rectangle(cel % columns * 32, cel / columns * 32, 32, 32),
                    Color.White, 0, Vector2.Zero, SpriteEffects.None, 0.6f);
            }
        }

        public void Close()
        {
            open = false;
        }
    }
}
