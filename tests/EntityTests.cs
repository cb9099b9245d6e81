/*
 * Checks each entity kind's rules in play by building a small level with Play.Level, adding the
 * entities under test, and stepping it with Play.Run, Punch or Press. The level is 848 wide, and
 * the player starts at 16,200. The constructor releases every game control, because GameControls
 * is static and a previous test may have left one held. Within a test, a Press stays in force
 * across every later Run until the next Press. Most tests place entities on the 32-pixel grid and
 * put the player 24 pixels above the surface it should stand on.
 */
using System.Linq;
using SmashBox;
using Xunit;

namespace SmashBox.Tests
{
    /// <summary>
    /// Each entity's rules in play, the player standing at x 16 on the floor facing right.
    /// </summary>
    [Collection("Core")]
    public class EntityTests
    {
        public EntityTests(CoreFixture fixture)
        {
            // Releases all controls so that no input carries over from an earlier test.
            Play.Press();
        }

        [Fact]
        public void ToughAndGreasyBoxesTakeTwoPunchesAndSteelNone()
        {
            // A box at x 40 sits right in front of the player. These boxes must survive the first
            // punch and break on the second.
            foreach (Entity box in new Entity[] { new ToughBox(), new GreasyBox() })
            {
                box.x = 40;
                box.y = 192;
                Level level = Play.Level(box);
                Play.Punch(level);
                Assert.Contains(box, level.entities);
                Play.Punch(level);
                Assert.DoesNotContain(box, level.entities);
            }
            // The steel kinds must survive a punch, an explosion at their own position, and 0.2
            // seconds for the blast to play out.
            foreach (Entity steel in new Entity[] { new SteelBox(), new SteelInvisiBox(), new GreasySteelBox() })
            {
                steel.x = 40;
                steel.y = 192;
                Level level = Play.Level(steel);
                Play.Punch(level);
                level.Explode(40, 192, false);
                Play.Run(level, 0.2);
                Assert.Contains(steel, level.entities);
            }
        }

        [Fact]
        public void MiteAndRotBoxesCrumbleUnderThePlayerAtTheirOwnPace()
        {
            // The player starts at x 16, over the MiteBox at 8,192. Its y of 168 stands it on top
            // of the box.
            Level level = Play.Level(new MiteBox() { x = 8, y = 192 }, new RotBox() { x = 208, y = 192 });
            level.Player.y = 168;
            Play.Run(level, 0.4);
            Assert.True(Play.Has<MiteBox>(level));
            // The MiteBox is still there after 0.4 seconds but gone by 1.9 seconds, after which
            // the player falls to the floor at y 200.
            Play.Run(level, 1.5);
            Assert.False(Play.Has<MiteBox>(level));
            Assert.Equal(200, level.Player.y);

            // Moved onto the RotBox, the player sees it gone within 0.9 seconds.
            level.Player.x = 216;
            level.Player.y = 168;
            Play.Run(level, 0.9);
            Assert.False(Play.Has<RotBox>(level));
        }

        [Fact]
        public void TrickBoxesLetOnlyThePlayerThroughAndInvisiBoxesShowNearIt()
        {
            TrickBox trick = new TrickBox() { x = 40, y = 192 };
            InvisiBox near = new InvisiBox() { x = 72, y = 160 }, far = new InvisiBox() { x = 600, y = 192 };
            Level level = Play.Level(trick, near, far, new GreasyBox() { x = 40, y = 100 });
            Play.Run(level, 1);
            // The GreasyBox dropped from y 100 comes to rest at y 160 on top of the TrickBox at
            // 192, so the TrickBox holds other entities.
            Assert.Equal(160, level.entities.OfType<GreasyBox>().Single().y);
            Play.Press(right: true);
            Play.Run(level, 0.3);
            // Walking right, the player passes x 40, which means it goes through the TrickBox.
            Assert.True(level.Player.x > 40);
            Assert.Equal("InvisiBox Appear", near.animation.name);
            // The near InvisiBox at 72,160 must be appearing, while the far one at 600 stays
            // hidden.
            Assert.Equal("InvisiBox Disappear", far.animation.name);
        }

        [Fact]
        public void TouchingNitroOrPoweredSpikesKillsThePlayer()
        {
            Level nitro = Play.Level(new NitroBox() { x = 40, y = 192 });
            Play.Press(right: true);
            Play.Run(nitro, 0.5);
            Assert.True(nitro.Player.kill);

            // The Spikes have trigger 1 and nothing powers it, so the player standing on them at y
            // 192 must live.
            Level unpowered = Play.Level(new Spikes() { x = 8, y = 216, trigger = 1 });
            unpowered.Player.y = 192;
            // Releases the right control that was pressed for the Nitro case.
            Play.Press();
            Play.Run(unpowered, 0.5);
            Assert.False(unpowered.Player.kill);

            // A Battery and a Plug in the same cell power trigger 1, and with that power the same
            // Spikes kill.
            Level powered = Play.Level(new Battery() { x = 400, y = 192 }, new Plug() { x = 400, y = 192, trigger = 1 }, new Spikes() { x = 8, y = 216, trigger = 1 });
            powered.Player.y = 192;
            Play.Run(powered, 0.5);
            Assert.True(powered.Player.kill);
        }

        [Fact]
        public void JellyBouncesAndASpringLaunchesHigherOnlyWhenPowered()
        {
            // Starts the player at y 184, runs 2 seconds (120 frames), and returns the smallest y
            // reached. A smaller y means higher on the screen.
            double Peak(Level level)
            {
                level.Player.y = 184;
                double top = level.Player.y;
                for (int i = 0; i < 120; i++)
                {
                    level.Update(Play.Frame);
                    top = System.Math.Min(top, level.Player.y);
                }
                return top;
            }
            // Jump stays held through all three runs.
            Play.Press(jump: true);
            double jelly = Peak(Play.Level(new Jelly() { x = 8, y = 208 }));
            double unpowered = Peak(Play.Level(new Spring() { x = 8, y = 208, trigger = 1 }));
            double spring = Peak(Play.Level(new Battery() { x = 400, y = 192 }, new Plug() { x = 400, y = 192, trigger = 1 }, new Spring() { x = 8, y = 208, trigger = 1 }));
            Assert.True(jelly < 64, "jelly peak " + jelly);
            Assert.True(unpowered > 100, "unpowered spring peak " + unpowered);
            // The powered Spring must reach at least 60 pixels higher than the Jelly, while the
            // unpowered Spring must stay below y 100.
            Assert.True(spring < jelly - 60, "spring peak " + spring);
        }

        [Fact]
        public void PlatformsHoldThePlayerUntilDroppedThroughAndDroppersFall()
        {
            Level level = Play.Level(new Platform() { x = 8, y = 160 }, new Dropper() { x = 208, y = 160 });
            level.Player.y = 100;
            Play.Run(level, 0.5);
            // Dropped from y 100, the player lands on the Platform at 160 and stands at 136.
            Assert.Equal(136, level.Player.y);
            // Holding down together with jump drops the player through to the floor at 200.
            Play.Press(jump: true, down: true);
            Play.Run(level, 0.5);
            Assert.Equal(200, level.Player.y);

            Play.Press();
            level.Player.x = 216;
            level.Player.y = 100;
            Play.Run(level, 2);
            // Within 2 seconds, the Dropper under the player must fall away and leave the level,
            // and the player ends on the floor.
            Assert.False(Play.Has<Dropper>(level));
            Assert.Equal(200, level.Player.y);
        }

        [Fact]
        public void IceSlidesAndGooHoldsThePlayerDown()
        {
            // Each Ice piece shares a cell with a SteelBox, and the player stands on them at y
            // 168.
            Level ice = Play.Level(new SteelBox() { x = 8, y = 192 }, new Ice() { x = 8, y = 192 }, new SteelBox() { x = 40, y = 192 }, new Ice() { x = 40, y = 192 });
            ice.Player.y = 168;
            Play.Run(ice, 0.2);
            Assert.True(ice.Player.iced);

            Level goo = Play.Level(new Ground() { x = 8, y = 192 }, new Goo() { x = 8, y = 192 }, new Ground() { x = 40, y = 192 }, new Goo() { x = 40, y = 192 });
            goo.Player.y = 168;
            Play.Run(goo, 0.2);
            Play.Press(jump: true);
            Play.Run(goo, 0.3);
            // The Goo keeps the player at 168 even with jump held for 0.3 seconds.
            Assert.Equal(168, goo.Player.y);
        }

        [Fact]
        public void TheEmblemIsFoundByTouchingIt()
        {
            Level level = Play.Level(new Emblem() { x = 48, y = 192 });
            Play.Press(right: true);
            Play.Run(level, 0.5);
            // Walking right into the Emblem at x 48 sets emblemFound and removes the Emblem.
            Assert.True(level.emblemFound);
            Assert.False(Play.Has<Emblem>(level));
        }

        [Fact]
        public void APoweredLifterCarriesThePlayerUp()
        {
            Lifter lifter = new Lifter() { x = 8, y = 208, trigger = 2 };
            // The Battery and Plug power trigger 2, which is the Lifter's trigger.
            Level level = Play.Level(new Battery() { x = 400, y = 192 }, new Plug() { x = 400, y = 192, trigger = 2 }, lifter);
            level.Player.y = 184;
            Play.Run(level, 1);
            Assert.True(lifter.y < 170);
            // After one second, the Lifter must have risen above y 170, and the player rides 22 to
            // 26 pixels above it.
            Assert.InRange(level.Player.y, lifter.y - 26, lifter.y - 22);
        }
    }
}
