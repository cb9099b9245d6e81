/*
 * Checks level mechanics on small levels built with Play: punching, explosions that chain, power
 * from a Battery and a Plug, buttons, writing and reading a level back, finishing at the right
 * edge, and death with a reload. The constructor releases every game control, since GameControls
 * is static and shared across tests. The assertions read the level's entities, powers, time,
 * camera and the player's flags after a number of seconds run.
 */
using System.Linq;
using SmashBox;
using Xunit;

namespace SmashBox.Tests
{
    /// <summary>
    /// The level as Game.Update and the editor run it.
    /// </summary>
    [Collection("Core")]
    public class LevelTests
    {
        public LevelTests(CoreFixture fixture)
        {
            Play.Press();
        }

        [Fact]
        public void APunchedBoxBreaksToPieces()
        {
            Level level = Play.Level(new Box() { x = 40, y = 192 });
            Play.Punch(level);
            Assert.False(Play.Has<Box>(level));

            // A punched BoomBox blasts at once and is gone: its own blast lights no second one.
            Level boom = Play.Level(new BoomBox() { x = 40, y = 192 });
            // A 0.05 second run after the punch is already enough for the BoomBox to be gone.
            Play.Punch(boom, 0.05);
            Assert.False(Play.Has<BoomBox>(boom));
        }

        [Fact]
        public void ExplosionsChainThroughTheBlastCrossOnly()
        {
            // The NitroBox at 200 lights the BoomBox next to it at 232. That blast reaches 264,192
            // in the same row, but not 264,160, which is diagonal.
            Level level = Play.Level(
                new NitroBox() { x = 200, y = 192, trigger = 5 },
                new BoomBox() { x = 232, y = 192 },
                new Box() { x = 264, y = 192 },
                new Box() { x = 264, y = 160 },
                new Ground() { x = 168, y = 192 });
            // Trigger 5 is the NitroBox's own trigger, so this call starts the chain.
            level.Trigger(5);
            Play.Run(level, 1);
            Assert.False(Play.Has<NitroBox>(level));
            Assert.False(Play.Has<BoomBox>(level));
            // The box in line with the last blast breaks; the one off the cross, and the ground, stay.
            Assert.Equal(new[] { 160.0 }, level.entities.OfType<Box>().Select(b => b.y));
            Assert.True(Play.Has<Ground>(level));
            // The player at x 16 is far from every blast and must not be killed.
            Assert.False(level.Player.kill);
        }

        [Fact]
        public void ABatteryByAPlugPowersItsTriggerOnly()
        {
            Mover powered = new Mover() { x = 300, y = 120, trigger = 3 };
            Mover idle = new Mover() { x = 500, y = 120, trigger = 4 };
            Level level = Play.Level(new Battery() { x = 100, y = 192 }, new Plug() { x = 100, y = 192, trigger = 3 }, powered, idle);
            Play.Run(level, 1);
            // Only trigger 3 has a Battery and Plug pair, so it is the only entry in powers.
            Assert.Equal(new[] { 3 }, level.powers);
            Assert.True(powered.x > 340);
            // The Mover on trigger 4 gets no power and stays at x 500.
            Assert.Equal(500, idle.x);
        }

        [Fact]
        public void AButtonLightsTheBoomBoxOfItsTrigger()
        {
            Button button = new Button() { x = 8, y = 216, trigger = 2 };
            Level level = Play.Level(button, new BoomBox() { x = 300, y = 192, trigger = 2 }, new BoomBox() { x = 500, y = 192, trigger = 7 });
            // Standing at y 192 puts the player on the Button at y 216.
            level.Player.y = 192;
            Play.Run(level, 0.5);
            Assert.True(button.pressed);
            // Only the BoomBox with trigger 2 is lit. The one with trigger 7 stays at x 500.
            Assert.Equal(new[] { 500.0 }, level.entities.OfType<BoomBox>().Select(b => b.x));
        }

        [Fact]
        public void ALevelIsWrittenAndReadBack()
        {
            Level level = Play.Level(new Plug() { x = 96, y = 192, trigger = 12 }, new Ground() { x = 128, y = 160 });
            level.name = "Two Words";
            level.author = "me";
            // Round trip: Write produces text, Atom.Parse reads it, and the Level constructor
            // rebuilds the level from it.
            Level read = new Level(Atom.Parse(level.Write()));
            Assert.Equal("Two Words", read.name);
            Assert.Equal("me", read.author);
            Assert.Equal(848, read.width);
            // The entities come back in the same order and with the same atoms.
            Assert.Equal(level.entities.Select(e => (string)e.Atom), read.entities.Select(e => (string)e.Atom));
            // Reading must set Player to the same object as the Player in the entity list.
            Assert.Same(read.Player, read.entities.OfType<Player>().Single());

            // A level holding only its player is read back too, unnamed.
            Level empty = new Level(Atom.Parse(new Level().Write()));
            Assert.Equal("", empty.name);
            Assert.Single(empty.entities);
        }

        [Fact]
        public void PassingTheRightEdgeFinishesOnceAndStopsTheClock()
        {
            Level level = Play.Level();
            level.Player.x = 820;
            Play.Press(right: true);
            int finishes = 0;
            for (int i = 0; i < 60; i++)
            {
                level.Update(Play.Frame);
                // Counts the frames on which isFinished is set. It must be exactly one over the 60
                // frames.
                finishes += level.isFinished ? 1 : 0;
            }
            Assert.Equal(1, finishes);
            // The clock stops once the level is finished, so its time stays between 0.01 and 0.5.
            Assert.InRange(level.time, 0.01, 0.5);
            Assert.Equal(848 - 424, level.camera);
        }

        [Fact]
        public void ADeadPlayerIsDroppedAndAReloadPutsTheLevelBack()
        {
            Level level = Play.Level(new NitroBox() { x = 40, y = 192 }, new Box() { x = 72, y = 192 });
            Play.Press(right: true);
            Play.Run(level, 1);
            Assert.True(level.Player.kill);
            // A killed player leaves the entity list, while level.Player still refers to it with
            // kill set.
            Assert.DoesNotContain(level.Player, level.entities);
            // The blast from the NitroBox also breaks the Box beside it at 72.
            Assert.False(Play.Has<Box>(level));
            double time = level.time;
            Play.Run(level, 1);
            // After the death, a further second does not move the clock.
            Assert.Equal(time, level.time);

            level.Reload();
            Assert.False(level.Player.kill);
            // Reload puts back the player at its starting x of 16, every removed entity, and a
            // time of 0.
            Assert.Equal(16, level.Player.x);
            Assert.True(Play.Has<NitroBox>(level) && Play.Has<Box>(level));
            Assert.Equal(0, level.time);
        }
    }
}
