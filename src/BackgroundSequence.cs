using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace SmashBox
{
    /// <summary>
    /// A repeating, constantly scrolling background with optional
    /// doodads.
    /// </summary>

    public class BackgroundSequence
    {
        /// <summary>
        /// The texture it uses.
        /// </summary>

        private ManagedTexture texture;

        /// <summary>
        /// All possible frames organized.
        /// </summary>

        private List<Rectangle> frames = new List<Rectangle>();

        /// <summary>
        /// Doodads it uses.
        /// </summary>

        private List<BackgroundDoodad> doodads = new List<BackgroundDoodad>();

        /// <summary>
        /// The parallaxing value for this background.
        /// </summary>

        private double parallax;

        /// <summary>
        /// Whether or not it should go to the bottom.
        /// </summary>

        private bool bottom;

        /// <summary>
        /// The prepared, selected backgrounds.
        /// </summary>

        private List<int> segments = new List<int>(), positions = new List<int>();

        /// <summary>
        /// The total width of the entire sequence.
        /// </summary>

        private int width;

        /// <summary>
        /// Bounds in pixels for the random gap after each piece; a max of zero means the gap is
        /// always exactly min.
        /// </summary>
        private int min, max;

        /// <summary>
        /// Creates a new instance of a sequence.
        /// </summary>

        private BackgroundSequence(Atom atom)
        {
            // Assigns a string to a ManagedTexture, which depends on a conversion defined on that
            // type.
            texture = (string)atom["texture"];
            parallax = atom["parallax"];
            // Missing spacing keys default to zero, which packs pieces edge to edge.
            min = (atom.Has("minspace") ? atom["minspace"] : 0);
            max = (atom.Has("maxspace") ? atom["maxspace"] : 0);
            bottom = atom.Has("bottom");

            // Pieces.

            List<Atom> list = atom["pieces"].List;

            foreach (Atom item in list)
            {
                // Basic data.

                frames.Add(new Rectangle(item[0], item[1], item[2], item[3]));
            }

            // Doodads.

            if (atom.Has("doodads"))
            {
                // The same list variable is reused; the pieces have already been copied into
                // frames.
                list = atom["doodads"].List;

                foreach (Atom item in list)
                {
                    doodads.Add(new BackgroundDoodad(item));
                }
            }

            // Generate

            Generate(4096);
        }

        /// <summary>
        /// A list of all sequences, contained inside a single object.
        /// </summary>

        private static List<BackgroundSequence> sequences = new List<BackgroundSequence>();

        /// <summary>
        /// Generates a background sequence with random frames and spaces.
        /// </summary>

        private void Generate(int size)
        {
            // Clear stuff.

            width = 0;
            // Segments and positions are parallel lists: entry i pairs a frame index with its x
            // start.
            segments.Clear();
            positions.Clear();

            // Randomize the piece and spacing until you're full.

            while (width < size)
            {
                // Next takes an exclusive upper bound, so the count lets every frame be picked.
                int p = Core.random.Next(frames.Count);
                Rectangle f = frames[p];

                segments.Add(p);
                positions.Add(width);
                // A gap is min plus a random value below max minus min, e.g. 10 and 30 give 10 to
                // 29 pixels; this throws if max is below min.
                width += f.Width + min + (max > 0 ? Core.random.Next(max - min) : 0);
            }
        }

        /// <summary>
        /// Advances every doodad of every loaded sequence by the elapsed time.
        /// </summary>
        public static void Update(double d)
        {
            foreach (BackgroundSequence b in sequences)
            {
                foreach (BackgroundDoodad dd in b.doodads)
                {
                    dd.Update(d);
                }
            }
        }

        /// <summary>
        /// Draws a sequence with an offset.
        /// </summary>

        public void Draw(int offset)
        {
            // Modulo the offset against the width.

            offset %= width;

            // Draw a second one if we're outside the max.

            if (width + offset <= 424) Draw(offset + width);

            // Draw doodads below.

            if (doodads.Count > 0)
            {
                // Doodads are tied to a frame index and drawn at every segment that uses that
                // frame.
                for (int i = 0; i < segments.Count; i++)
                {
                    foreach (BackgroundDoodad dd in doodads)
                    {
                        // Bottom-aligned pieces sit on the 240-pixel screen floor, so their top is
                        // 240 minus the frame height.
                        if (dd.piece == segments[i]) dd.Draw(positions[i] + offset, bottom ? 240 - frames[segments[i]].Height : 0);
                    }
                }

                // Flushes the doodads before the pieces so the pieces draw over them.
                Renderer.EndBatch();
            }

            // Draw the foreground.

            for (int i = 0; i < segments.Count; i++)
            {
                // Make sure it's inside the border.

                Rectangle frame = frames[segments[i]];
                // Offset is zero or negative after the modulo, so positions move left, e.g. -100
                // puts a piece at 500 on 400.
                int x = positions[i] + offset;

                // Pieces lying wholly outside the 424-pixel-wide screen are skipped.
                if (x <= 424 && x + frame.Width >= 0)
                {
                    Renderer.SpriteBatch.Draw(
                        texture,
                        new Vector2(x, bottom ? 240 - frame.Height : 0),
                        frame,
                        Color.White);
                }

                // Positions only grow, so no later piece can be on screen once one starts past the
                // right edge.
                if (x > 424) break;
            }

            // Flushes each sequence so the next, drawn later, lies on top of it.
            Renderer.EndBatch();
        }

        /// <summary>
        /// Draws every sequence, each scrolled by its own parallax value.
        /// </summary>

        public static void DrawAll(int offset)
        {
            // Sequences draw in file order, so later entries cover earlier ones.
            foreach (BackgroundSequence b in sequences)
            {
                // Parallax scales the scroll, e.g. offset 1000 at 0.5 shifts this layer by 500
                // pixels.
                b.Draw(-(int)(offset * b.parallax));
            }
        }

        /// <summary>
        /// Preloads all of the backgrounds.
        /// </summary>

        public static void Preload()
        {
            // Each top-level entry in the file becomes one layered sequence.
            Atom p = Atom.Parse(Scribe.Read(@"Content\background.dat"));

            foreach (Atom atom in p.List)
            {
                sequences.Add(new BackgroundSequence(atom));
            }
        }

        /// <summary>
        /// Randomizes all background.
        /// </summary>

        public static void Randomize()
        {
            // Rebuilds every layer at 4096 pixels wide with fresh random pieces and gaps.
            sequences.ForEach(s => s.Generate(4096));
        }

        /// <summary>
        /// Clears all memory.
        /// </summary>

        public static void Clear()
        {
            // After this, DrawAll draws nothing until Preload runs again.
            sequences.Clear();
        }
    }
}
