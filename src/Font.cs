/*
 * Draws bitmap text. Preload builds named fonts from fonts.dat, each with a glyph sheet, a cell
 * size and optional line spacing and per-character advances. Draw lays text out word by word
 * inside a rectangle, using WidthOf to decide when a word must wrap. Glyphs sit in a 16-column
 * sheet that starts at character 33.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SmashBox
{
    public class Font
    {
        const int GlyphOffset = 33;
        const int SpaceOffset = 32;

        private static Dictionary<string, Font> fonts = new Dictionary<string, Font>();
        private ManagedTexture texture;
        private int width, height;
        private int linespace;
        private List<int> spacing = null;

        public static void Preload()
        {
            Atom atom = Atom.Parse(Scribe.Read("Content/fonts.dat"));
            // A root atom without a name holds a list of fonts; otherwise the root is a single
            // font. A font's name also names its texture.
            if (atom.name == null)
                foreach (Atom font in atom.List)
                    fonts[font.name] = new Font(font);
            else
                fonts[atom.name] = new Font(atom);
        }
        public static Font Get(string name)
        {
            return fonts[name];
        }
        private Font(Atom atom)
        {
            texture = ManagedTexture.Get(atom.name);
            width = (int)atom["width"];
            height = (int)atom["height"];

            if (atom.Has("linespace"))
                linespace = (int)atom["linespace"];

            // spacing gives each character's advance, indexed from space (32), so it needs an
            // entry for every character drawn.
            if (atom.Has("spacing"))
                spacing = atom["spacing"].List.Select(i => (int)i).ToList();
        }

        public static Color textcolor = Color.LightCyan;
        public static Color headcolor = Color.Cyan;
        public static Color accentcolor = Color.HotPink;

        /// <summary>
        /// These overloads default to a 424 by 240 area, the text colour, and length 0, which means
        /// no limit.
        /// </summary>
        public void Draw(string text, int x, int y)
        {
            Draw(text, new Rectangle(x, y, 424, 240), 0);
        }
        public void Draw(string text, int x, int y, Color c)
        {
            Draw(text, new Rectangle(x, y, 424, 240), c, 0);
        }
        public void Draw(string text, Rectangle bounds)
        {
            Draw(text, bounds, textcolor, 0);
        }
        public void Draw(string text, Rectangle bounds, int length)
        {
            Draw(text, bounds, textcolor, length);
        }
        public void Draw(string text, Rectangle bounds, Color color, int length)
        {
            var lines = text.Split('\n');
            var words = lines.Select(line => line.Split('\t', ' ')).ToList();

            int x = bounds.X;
            int y = bounds.Y;
            int w = spacing == null ? width : spacing[0];
            int count = 0;

            foreach (var line in words)
            {
                foreach (var word in line)
                {
                    // A word that would reach the right edge moves to the next line first. A word
                    // wider than the bounds still overflows.
                    if (x + WidthOf(word) >= bounds.X + bounds.Width)
                    {
                        y += height + linespace;
                        x = bounds.X;
                    }

                    foreach (char c in word)
                    {
                        // length counts characters plus one per word gap, and drawing stops once
                        // the count exceeds it: with length 3, 'Hello' draws four glyphs.
                        if (count > length && length > 0)
                            return;

                        // Lines that would reach the bottom edge are not drawn but still count
                        // toward length.
                        if (y + height < bounds.Y + bounds.Height)
                        {
                            // x advances before the glyph is drawn, so each glyph lands one
                            // advance right of the pen. 'A' (65) is sheet cell 32: column 0, row
                            // 2.
                            x += spacing == null ? width : spacing[c - SpaceOffset];
                            Renderer.SpriteBatch.Draw(texture, new Rectangle(x, y, width, height), new Rectangle(((c - GlyphOffset) % 16) * width, ((c - GlyphOffset) / 16) * height, width, height), color);
                        }

                        count++;
                    }
                    // Gaps between words advance by the space width, spacing[0]. Repeated spaces
                    // give empty words, and each one adds a gap.
                    x += w;
                    count++;
                }

                y += height + linespace;
                x = bounds.X;
            }
        }
        public int WidthOf(string text)
        {
            int w = 0;
            for (int index = 0; index < text.Length; index++)
                w += spacing == null ? width : spacing[text[index] - SpaceOffset];
            return w;
        }
    }
}
