/*
 * Checks, after the shared core fixture has started the game, that startup reaches the title menu,
 * that each background layer's segments use every frame, and that a pad state forced in through
 * reflection is replaced on the next update.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using SmashBox;
using Xunit;

namespace SmashBox.Tests
{
    /// <summary>
    /// Tests in the same xUnit collection run one at a time and share one fixture, so the game
    /// state seen here is shared.
    /// </summary>
    [Collection("Core")]
    public class StartTests
    {
        CoreFixture fixture;

        public StartTests(CoreFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void StartsThroughTheSplashToTheTitleMenu()
        {
            Assert.False(Splash.BlockTitle);
            Assert.Equal(Core.State.Title, Core.state);
            Assert.True(Core.mainMenu.IsOpen);
            Assert.Equal(Menus.Main["root"], Core.mainMenu.Menus["root"]);
        }

        [Fact]
        public void TheBackgroundIsBuiltOfEveryPieceOfEachLayer()
        {
            BindingFlags hidden = BindingFlags.NonPublic | BindingFlags.Instance;
            foreach (BackgroundSequence layer in (List<BackgroundSequence>)typeof(BackgroundSequence).GetField("sequences", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null))
            {
                IList frames = (IList)typeof(BackgroundSequence).GetField("frames", hidden).GetValue(layer);
                List<int> segments = (List<int>)typeof(BackgroundSequence).GetField("segments", hidden).GetValue(layer);
                // With three frames, the distinct sorted segments must be exactly 0, 1, 2, so no
                // frame goes unused and no index falls out of range.
                Assert.Equal(Enumerable.Range(0, frames.Count), segments.Distinct().OrderBy(p => p));
            }
        }

        [Fact]
        public void AnUnpluggedPadHoldsNoButton()
        {
            // Forces a state with only the A button down, so the next assertion passes before any
            // update.
            typeof(Pad).GetField("state", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Pad.One, new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, Buttons.A));
            Assert.True(Pad.One.A);
            // Steps one sixtieth of a second and expects that update to replace the forced state
            // with one holding no A press.
            fixture.Seconds(1 / 60.0);
            Assert.False(Pad.One.A);
        }
    }
}
