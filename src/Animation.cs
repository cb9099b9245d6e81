/*
 * Plays frame sequences by name. Preload fills a shared table from animations.dat that maps each
 * name to a list of cel numbers. Each Animation instance points at one of those lists and steps
 * through it: Play, Loop and Start choose the sequence and reset progress, Update advances it by
 * elapsed seconds, and callers read cel for the frame to draw. Preload must run before any
 * instance is built, since the constructor already looks a name up in the table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SmashBox
{
    public class Animation
    {
        /// <summary>
        /// Keyed by animation name. Instances hold references to these lists rather than copies.
        /// </summary>
        private static Dictionary<string, List<int>> animations = new Dictionary<string, List<int>>();

        public static void Preload()
        {
            List<Atom> atoms = (List<Atom>)Atom.Parse(Scribe.Read("Content\\animations.dat")).value;
            foreach (var atom in atoms)
            {
                // An entry whose value is a list becomes a multi-cel sequence; any other value is
                // read as a single cel.
                if (atom.value is List<Atom>)
                {
                    List<Atom> cels = (List<Atom>)atom.value;
                    List<int> loop = new List<int>();
                    foreach (var cel in cels)
                        loop.Add((int)cel);
                    animations[atom.name] = loop;
                }
                else
                    animations[atom.name] = new List<int> { (int)atom };
            }
        }

        /// <summary>
        /// Keys into the animation table. Each must match a name loaded by Preload, or Play fails
        /// on the dictionary lookup.
        /// </summary>
        public static string PlayerIdle = "Player Idle";
        public static string PlayerRun = "Player Run";
        public static string PlayerPunch = "Player Punch";
        public static string PlayerAirPunch = "Player Air Punch";
        public static string PlayerJump = "Player Jump";
        public static string PlayerFall = "Player Fall";
        public static string PlayerPush = "Player Push";
        public static string PlayerDie = "Player Die";
        public static string PlayerTeleport = "Player Teleport";
        public static string Explosion = "Explosion";
        public static string ExplosionGreen = "Explosion Green";
        public static string PunchEffect = "Punch Effect";
        public static string MiteBoxIdle = "MiteBox Idle";
        public static string RotBoxIdle = "RotBox Idle";
        public static string BoomBoxIdle = "BoomBox Idle";
        public static string NitroBoxIdle = "NitroBox Idle";
        public static string BatteryIdle = "Battery Idle";
        public static string BatteryPowered = "BatteryPowered";
        public static string PlugIdle = "Plug Idle";
        public static string PlugPowered = "Plug Powered";
        public static string BoomBoxFuse = "BoomBox Fuse";
        public static string NitroBoxFuse = "NitroBox Fuse";
        public static string MiteBoxCrumbling = "MiteBox Crumbling";
        public static string RotBoxCrumbling = "RotBox Crumbling";

        /// <summary>
        /// Lets a name be given where an Animation is expected; the resulting animation loops.
        /// </summary>
        public static implicit operator Animation(string name) { return new Animation(name); }

        public string name;
        public int fps = 15;
        public List<int> cels = new List<int>();
        public bool looping;
        public bool finished;
        double timer = 0;

        const double sixty = 1 / 60.0;
        const double thirty = 1 / 30.0;
        const double twentyfour = 1 / 24.0;
        const double eighteen = 1 / 18.0;
        const double fifteen = 1 / 15.0;
        const double twelve = 1 / 12.0;
        const double six = 1 / 6.0;

        public int index;
        public int cel;

        public Animation(string name)
        {
            Loop(name);
        }
        public void Start(string name, int fps)
        {
            Start(name);
            this.fps = fps;
        }
        public void Play(string name, int fps)
        {
            Play(name);
            this.fps = fps;
        }
        public void Loop(string name, int fps)
        {
            Loop(name);
            this.fps = fps;
        }

        /// <summary>
        /// Clearing name first defeats Play's same-name check, so the sequence restarts even if it
        /// is already playing.
        /// </summary>
        public void Start(string name)
        {
            this.name = "";
            Play(name);
        }
        public void Play(string name)
        {
            // Asking for the current animation again changes nothing, so this can be called every
            // frame without resetting progress. The sequence must have at least one cel, because
            // cels[0] is read.
            if (this.name == name)
                return;
            cels = animations[name];
            finished = false;
            timer = 0;
            index = 0;
            cel = cels[0];
            this.name = name;
            looping = false;
        }
        public void Loop(string name)
        {
            // If the name is already current, looping is left as it was.
            if (this.name == name)
                return;
            Play(name);
            looping = true;
        }

        public void Update(double d)
        {
            double frametime = 1d / fps;

            // Moves forward one cel for each whole frame time in timer and keeps the remainder. At
            // 15 fps (about 0.0667 s per frame), with timer 0 and d = 0.15, index rises by 2 and
            // about 0.0167 s carries over to the next update.
            if (!finished)
                for (timer += d; timer > frametime; index++, timer -= frametime) ;
            // Past the end, a looping sequence wraps back by whole lengths. A one-shot stops on
            // its last cel and sets finished, which also stops any further advancing.
            while (!finished && index >= cels.Count)
            {
                if (looping)
                    index -= cels.Count;
                else
                {
                    index = cels.Count - 1;
                    finished = true;
                }
            }

            // A negative cel is a relative jump back. In cels [3, 4, 5, -2], reaching index 3
            // moves index to 1 and shows cel 4. Only one jump is taken per update.
            if (cels[index] < 0)
                index += cels[index];

            cel = cels[index];
        }
    }
}
