/*
 * Checks every campaign stage from 1 to 99, as Data.GameAtom returns it, in two ways: reading it
 * gives exactly the entities its rows list, with one Player, and a scripted run reaches its right
 * edge. Finish steers the level frame by frame through Play.Press and Play.Run, choosing run, jump
 * and punch from what lies just ahead of the player.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SmashBox;
using Xunit;

namespace SmashBox.Tests
{
    [Collection("Core")]
    public class CampaignTests
    {
        public CampaignTests(CoreFixture fixture)
        {
            Play.Press();
        }

        [Fact]
        public void EveryStageHasAPlayerAndOnlyKnownEntities()
        {
            for (int stage = 1; stage < 100; stage++)
            {
                Atom atom = Data.GameAtom(stage);
                Level level = new Level(atom);
                List<Atom> rows = atom.List.Where(row => row.name == null).ToList();
                // Level.Read adds a Player when none is listed, so this checks the stage file
                // itself, not the level built from it.
                Assert.Single(rows, row => (string)row[0] == "Player");
                // Read adds entities in row order, so the type names must match the rows' first
                // words one for one and in the same order. A row that spawns another type, or
                // spawns nothing, fails here.
                Assert.Equal(rows.Select(row => (string)row[0]), level.entities.Select(e => e.GetType().Name));
            }
        }

        /// <summary>
        /// A plain player that runs right, punches what breaks, jumps what does not, climbs
        /// platforms and holds jump on pads finishes every stage.
        /// </summary>
        [Fact]
        public void EveryStageCanBeFinished()
        {
            for (int stage = 1; stage < 100; stage++)
            {
                Level level = new Level(Data.GameAtom(stage));
                Assert.True(Finish(level), "stage " + stage);
            }
            Play.Press();
        }

        static bool Finish(Level level)
        {
            double jumpHold = 0, stillX = 0, stillTime = 0;
            int punchWait = 0;
            Entity climbing = null;
            // Gives up after 5400 frames.
            for (int frame = 0; frame < 60 * 90; frame++)
            {
                Player p = level.Player;
                bool Pad(Entity e) => e is Jelly || e is Spring;
                // The entities ahead fill a 6-pixel strip past the player's right side and block a
                // move right. Jelly and Spring are left out because the player bounces on them
                // rather than breaking or jumping them.
                List<Entity> ahead = level.entities.Where(e => e != p && !Pad(e) && e.Overlaps(p.x + p.w, p.y, 6, p.h) && e.Blocks(p, 1, 0)).ToList();
                // A NitroBox counts as a hazard from 30 pixels ahead and Spikes only from 6, each
                // only while its bottom is below the player's top.
                bool hazard = level.entities.Any(e => (e is NitroBox || e is Spikes) && e.x > p.x && e.x - (p.x + p.w) < (e is NitroBox ? 30 : 6) && e.y + e.h > p.y);
                // A platform to climb starts at least 4 pixels past the player's left side, begins
                // within 28 pixels ahead, and has its top between 8 and 72 pixels above the
                // player's feet.
                Entity platform = level.entities.FirstOrDefault(e => e is Platform && e.x >= p.x + 4 && e.x - (p.x + p.w) < 28 && e.y < p.y + p.h - 8 && e.y > p.y + p.h - 72);
                bool padAhead = level.entities.Any(e => Pad(e) && e.x + 8 > p.x + p.w && e.x < p.x + p.w + 20 && e.y > p.y);
                bool onPad = level.entities.Any(e => Pad(e) && e.Overlaps(p.x, p.y + p.h, p.w, 3));
                bool standing = p.floor && !GameControls.Jump && !onPad;

                bool attack = false;
                // punchWait counts down each frame a breakable box is ahead, and a punch resets it
                // to 16. From 0 it attacks at once, then 16 more frames pass before the next
                // punch, so punches land every 17th frame.
                if (ahead.Any(e => e is Box || e is ToughBox || e is InvisiBox || e is GreasyBox))
                    attack = punchWait-- <= 0;
                else if (padAhead && standing)
                    jumpHold = 0.1;
                else if ((ahead.Count > 0 || hazard || platform != null) && standing)
                    jumpHold = 0.45;
                if (attack)
                    punchWait = 16;
                if (platform != null && p.floor)
                    climbing = platform;
                // Climbing a platform, the player stops under it until landed on top.
                if (climbing != null && p.floor && p.yv >= 0 && climbing.Overlaps(p.x, p.y + p.h, p.w, 2))
                    climbing = null;
                // While climbing, the player keeps moving right only when standing, or while its
                // centre is still left of the platform's x plus 16. Otherwise it stops so it can
                // land on top.
                bool right = climbing == null || (p.floor && p.yv >= 0) || p.x + p.w / 2 < climbing.x + 16;

                // Jump stays held while jumpHold was still positive before this frame, which is
                // 0.1 for a tap onto a pad and 0.45 for a jump over an obstacle. It is also held
                // on a pad and while a spring launch is still rising.
                jumpHold -= Play.Frame;
                Play.Press(right, jumpHold > -Play.Frame || onPad || (p.sprung && p.yv < 0), attack);
                Play.Run(level, Play.Frame);
                if (level.isFinished)
                    return true;
                if (p.kill)
                    return false;
                // The run fails if the player's x moves no more than 2 pixels over 8 seconds of
                // frames.
                if (Math.Abs(p.x - stillX) > 2)
                {
                    stillX = p.x;
                    stillTime = 0;
                }
                else if ((stillTime += Play.Frame) > 8)
                    return false;
            }
            return false;
        }
    }
}
