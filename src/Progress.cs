using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Linq;

namespace SmashBox
{
    /// <summary>
    /// Individual level progress, saved whenever it changes.
    /// </summary>

    public class Progress
    {
        /// <summary>
        /// A list of all progresses.
        /// </summary>

        public static List<Progress> all = new List<Progress>();

        /// <summary>
        /// Shortcut to the current progress.
        /// </summary>

        public static Progress Current
        {
            get
            {
                // Non-positive stages get a throwaway object, so changes to it are never saved.
                if (Game.stage <= 0) return new Progress();
                // Adds only one entry, so this covers only a stage just past the end; a bigger
                // jump throws on the index below.
                if (Game.stage > all.Count) all.Add(new Progress());
                // Stages count from 1, so stage n maps to index n - 1.
                return all[Game.stage - 1];
            }
        }

        /// <summary>
        /// Returns the number of remaining 11* skips.
        /// </summary>

        public static int SkipsRemaining
        {
            get
            {
                // Get the total number of stars, and the number only found in 11* levels.

                int total = all.Count(l => l.secret), onlyskip = all.Count(level => level.skipped);
                // Three skips to start, one more per 10 secret levels, minus each level still
                // marked skipped; e.g. 25 secrets and 2 skipped leaves 3.
                return (total) / 10 + 3 - onlyskip;
            }
        }

        /// <summary>
        /// Whether this was an 11* emblem you got skipped to.
        /// </summary>

        public bool skipped;

        /// <summary>
        /// Determines whether this was an 11* or stars level.
        /// </summary>

        public bool secret;

        /// <summary>
        /// The percentage of the game completed.
        /// </summary>

        public static double percentage = 0;

        /// <summary>
        /// The total number of hardcore runs made.
        /// </summary>

        public static int hardcoreRuns = 0, hardcoreBest = 0;

        // Derived from stats...

        /// <summary>
        /// The total number of times this level was attempted.
        /// </summary>

        public int runs;

        /// <summary>
        /// The total number of times this level was won.
        /// </summary>

        public int wins;

        /// <summary>
        /// The total amount of time spend on this level.
        /// </summary>

        public double time;

        /// <summary>
        /// Shortest amount of time this level was completed in.
        /// </summary>

        public double fastest;

        /// <summary>
        /// Fastest time this level was completed in with hardcore mode on.
        /// </summary>

        public double hardest;

        /// <summary>
        /// The longest time you've survived on this level.
        /// </summary>

        public double longest;

        /// <summary>
        /// Time spent repeating this level from death.
        /// </summary>

        public double trained;

        /// <summary>
        /// Time raging while dead.
        /// </summary>

        public double raged;

        /// <summary>
        /// Number of boxes hit.
        /// </summary>

        public int hits;

        /// <summary>
        /// Number of boxes punched.
        /// </summary>

        public int punches;

        /// <summary>
        /// Number of explosions set off.
        /// </summary>

        public int explosions;

        /// <summary>
        /// Tell the game we won!
        /// </summary>

        public void Won()
        {
            // Winning a level clears its skipped mark, giving that skip back in SkipsRemaining.
            skipped = false;
            wins++;
            time += Game.level.time;

            // New fastest?

            if (fastest <= 0 || Game.level.time < fastest) fastest = Game.level.time;

            // Hardcore fastest?

            if (Game.hardcore && (hardest <= 0 || Game.level.time < hardest)) hardest = Game.level.time;

            // Longest time?

            if (Game.level.time > longest) longest = Game.level.time;

            // Save.

            Save();
        }

        /// <summary>
        /// Starting a level.
        /// </summary>

        public static void Start()
        {
            Current.runs++;
            Save();
        }

        /// <summary>
        /// Tell the game we're giving up.
        /// </summary>

        public void Lost()
        {
            time += Game.level.time;
            // Time of a lost attempt counts toward both total time and training time.
            trained += Game.level.time;
            Save();
        }

        /// <summary>
        /// Check to see if we got an emblem and tabulate things.
        /// </summary>

        public static void Update(double d)
        {
            if (Game.stage < 0) return;

            // Just add it...

            percentage = all.Sum(p => (p.secret ? 1 : 0) + (p.fastest > 0 ? 1 : 0)) / 2.0;

            // Emblem?

            if (Game.level.emblemFound) Current.secret = true;
        }

        /// <summary>
        /// Saves settings to the system.
        /// </summary>

        public static void Save()
        {
            // Create a custom big ass atom.

            List<Atom> list = new List<Atom>();

            // Each level is saved as a positional list, and the order must match the indexes read
            // back in LoadComplete.
            foreach (Progress p in all)
            {
                Atom a = new Atom();
                a.compact = true;

                // Add values.

                a.AddValue(p.runs);
                a.AddValue(p.wins);
                a.AddValue(p.time);
                a.AddValue(p.fastest);
                a.AddValue(p.hardest);
                a.AddValue(p.longest);
                a.AddValue(p.trained);
                a.AddValue(p.raged);
                a.AddValue(p.hits);
                a.AddValue(p.punches);
                a.AddValue(p.explosions);

                // Unused slots.

                a.AddValue(0);
                // Padding keeps the layout at 17 numbers, so slots can be added later without
                // moving the flags.
                a.AddValue(0);
                a.AddValue(0);
                a.AddValue(0);
                a.AddValue(0);
                a.AddValue(0);

                // Secret

                if (p.secret) a.Add(new Atom { value = "secret" });

                // Skip

                if (p.skipped) a.Add(new Atom { value = "skipped" });

                // Add it.

                list.Add(a);
            }

            // Add global runs.

            list.Add(new Atom { name = "hardcore runs", value = Progress.hardcoreRuns.ToString() });
            // The global counters are named entries, and LoadComplete tells them from level
            // entries by name.
            list.Add(new Atom { name = "hardcore best", value = Progress.hardcoreBest.ToString() });

            // Shoot it!

            Briefcase.Data.Save((string)new Atom { value = list }, "progress", "", SaveComplete);
        }

        /// <summary>
        /// Whether or not the save was complete.
        /// </summary>

        private static void SaveComplete(bool success)
        { }

        /// <summary>
        /// Loads progress from disk.
        /// </summary>

        public static void Load()
        {
            // Loading finishes in LoadComplete, which replaces all with whatever it parses.
            Briefcase.Data.Load("progress", "", LoadComplete);
        }

        public static void LoadComplete(string data)
        {
            // Progress is cleared before parsing, so bad data leaves an empty list rather than old
            // values.
            all.Clear();

            // Parse or read errors are swallowed; levels parsed before the error stay in the list.
            try
            {
                Atom a = Atom.Parse(data);

                // Clear the list.

                all.Clear();

                // Loop through each atom, convert it into a progress class, and add it.

                foreach (Atom atom in a.List)
                {
                    // Converts the atom to an int, relying on a conversion defined on Atom.
                    if (atom.name == "hardcore runs") Progress.hardcoreRuns = atom;
                    else if (atom.name == "hardcore best") Progress.hardcoreBest = atom;
                    else all.Add(
                        new Progress
                        {
                            runs = atom[0],
                            wins = atom[1],
                            time = atom[2],
                            fastest = atom[3],
                            hardest = atom[4],
                            longest = atom[5],
                            trained = atom[6],
                            raged = atom[7],
                            hits = atom[8],
                            punches = atom[9],
                            explosions = atom[10],
                            secret = atom.Has("secret"),
                            skipped = atom.Has("skipped")
                        });
                }
            }
            catch
            {

            }
        }
    }
}
