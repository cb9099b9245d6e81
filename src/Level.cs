using System;
using System.Collections.Generic;
using System.Linq;

namespace SmashBox
{
    /// <summary>
    /// The world the game and the editor run in: its entities, particles, camera and powers. A
    /// level is written as its name, author and width followed by one row per entity.
    /// </summary>
    public class Level
    {
        /// <summary>
        /// Buckets are 32 pixels of level x each, starting 128 pixels left of 0, and each holds
        /// every entity within 96 pixels of it, the furthest any caller looks from its own x.
        /// </summary>
        const int BucketWidth = 32, Reach = 96, Margin = 128;
        public const int MaxWidth = 4096;
        static Entity[][] buckets;
        static int[] counts;

        public List<Entity> entities = new List<Entity>();
        List<Particle> particles = new List<Particle>();
        public Player Player;
        public int camera;
        public int width = 424;
        public string name = "", author = "";
        public double time;
        public List<int> powers = new List<int>();
        public bool emblemFound;
        public bool isFinished;
        bool passed;
        Atom start;

        public Level()
        {
            Add(new Player());
        }

        public Level(Atom atom)
        {
            Read(atom);
        }

        public static void GenerateBuckets()
        {
            int n = (MaxWidth + Margin * 2) / BucketWidth;
            buckets = new Entity[n][];
            counts = new int[n];
            for (int i = 0; i < n; i++)
                buckets[i] = new Entity[64];
        }

        static int BucketIndex(double x)
        {
            return ((int)Math.Floor((x + Margin) / BucketWidth)).Clamp(0, counts.Length - 1);
        }

        void FillBuckets()
        {
            Array.Clear(counts, 0, counts.Length);
            foreach (Entity e in entities)
            {
                int last = BucketIndex(e.x + e.w + Reach);
                for (int i = BucketIndex(e.x - Reach); i <= last; i++)
                {
                    if (counts[i] == buckets[i].Length)
                        Array.Resize(ref buckets[i], counts[i] * 2);
                    buckets[i][counts[i]++] = e;
                }
            }
        }

        /// <summary>
        /// Hands out the shared bucket for x as it was filled at the start of this Update; callers
        /// test overlap themselves.
        /// </summary>
        public void GetBucket(int x, ref int count, ref Entity[] bucket)
        {
            int i = BucketIndex(x);
            count = counts[i];
            bucket = buckets[i];
        }

        /// <summary>
        /// A second Player takes the place of the current one.
        /// </summary>
        public void Add(Entity entity)
        {
            entity.level = this;
            if (entity is Player)
            {
                entities.Remove(Player);
                Player = (Player)entity;
            }
            entities.Add(entity);
        }

        public void Add(Particle particle)
        {
            particle.level = this;
            particles.Add(particle);
        }

        public void Read(Atom atom)
        {
            start = atom;
            entities.Clear();
            particles.Clear();
            Player = null;
            powers.Clear();
            time = 0;
            camera = 0;
            emblemFound = isFinished = passed = false;
            name = atom.Has("name") ? Text(atom["name"]) : "";
            author = atom.Has("author") ? Text(atom["author"]) : "";
            width = atom.Has("width") ? (int)atom["width"] : 424;
            foreach (Atom row in atom.List)
                if (row.name == null && row.List != null)
                    Add(Entity.Spawn(row));
            if (Player == null)
                Add(new Player());
        }

        /// <summary>
        /// A value with spaces is parsed as a list of words, which are joined back together.
        /// </summary>
        static string Text(Atom atom)
        {
            return atom.List != null ? string.Join(" ", atom.List.Select(word => (string)word)) : (string)atom;
        }

        public Atom Write()
        {
            Atom atom = new Atom();
            atom.Add("name", name);
            atom.Add("author", author);
            atom.Add("width", width.ToString());
            foreach (Entity e in entities)
                if (!e.kill)
                    atom.Add(e.Atom);
            return atom;
        }

        /// <summary>
        /// Puts the level back as it was read, or as it was on its first update when it was built
        /// in code.
        /// </summary>
        public void Reload()
        {
            if (start != null)
                Read(start);
        }

        public void Update(double d)
        {
            if (start == null)
                start = Write();
            isFinished = false;
            FillBuckets();

            for (int i = 0; i < entities.Count; i++)
                if (!entities[i].kill)
                    entities[i].Update(d);
            for (int i = 0; i < particles.Count; i++)
                particles[i].Update(d);
            entities.RemoveAll(e => e.kill);
            particles.RemoveAll(p => p.kill);

            // The view is 424 pixels wide and keeps the player in its middle.
            camera = Math.Max(0, Math.Min((int)Player.HCenter - 212, width - 424));

            powers.Clear();
            foreach (Entity e in entities)
                if (e is Plug && (e as Plug).powered)
                    powers.Add(e.trigger);

            // Finished only on the update in which the player first passes the right edge.
            if (!Player.kill && !passed)
            {
                time += d;
                passed = isFinished = Player.x + Player.w > width;
            }
        }

        public void Render()
        {
            Render(false);
        }

        public void RenderForEditing()
        {
            Render(true);
        }

        void Render(bool editing)
        {
            Background.Draw(camera);
            foreach (Entity e in entities)
                if (editing)
                    e.DrawEdit();
                else
                    e.Draw();
            foreach (Particle p in particles)
                p.Draw();
            Renderer.EndBatch();
        }

        public void Gib(double x, double y, int count, GibType type)
        {
            for (int i = 0; i < count; i++)
                Add(new Gib(type) { x = x + Core.random.Next(32), y = y + Core.random.Next(32) });
        }

        /// <summary>
        /// The blast is a cross one box wide and three long each way, centred on the box at x, y.
        /// </summary>
        public void Explode(double x, double y, bool green)
        {
            Add(new Explosion(green ? "Explosion Green" : "Explosion") { x = x + 16, y = y + 16 });
            for (int i = 0; i < entities.Count; i++)
            {
                Entity e = entities[i];
                if (!e.kill && (e.Overlaps(x - 32, y, 96, 32) || e.Overlaps(x, y - 32, 32, 96)))
                    e.Exploded();
            }
        }

        public void Trigger(int number)
        {
            for (int i = 0; i < entities.Count; i++)
                entities[i].Trigger(number);
        }
    }
}
