/*
 * Checks the title menus by calling their actions and inputs and reading the static Settings,
 * Sound and Music after fixture.Seconds advances Core frames. The constructor returns to the title
 * and runs 0.3 seconds before each test. The Settings values are saved to storage and shared
 * between tests, so tests that change them set them back at the end, and the first test saves them
 * again.
 */
using System.IO;
using System.Linq;
using SmashBox;
using Xunit;

namespace SmashBox.Tests
{
    /// <summary>
    /// The title menus, their options and their sounds and music.
    /// </summary>
    [Collection("Core")]
    public class MenuTests
    {
        CoreFixture fixture;

        public MenuTests(CoreFixture fixture)
        {
            this.fixture = fixture;
            Core.StartTitle();
            Core.ToTitle();
            fixture.Seconds(0.3);
        }

        [Fact]
        public void TuneSlidersAndOptionsAreSavedOnBackAndReadAtTheNextStart()
        {
            Core.mainMenu.Action("tune");
            Settings.grid = true;
            fixture.Seconds(0.3);
            SliderStamp sound = (SliderStamp)Menus.Main["tune"].stamps[0];
            // Stamp 0 is the sound slider and stamp 2 is the grid option.
            OptionStamp grid = (OptionStamp)Menus.Main["tune"].stamps[2];
            // Left on the first option keeps it.
            grid.Input(true, false, 0);
            Assert.True(Settings.grid);
            grid.Input(false, false, 0);
            Settings.sound = 1;
            Settings.grid = true;
            // Moving the slider left by 0.25 from 1 leaves the sound at 0.75. Pressing right on
            // the grid option turns the grid off.
            sound.Input(true, false, 0.25);
            grid.Input(false, true, 0);
            // Going back from the tune menu saves the settings.
            Core.mainMenu.Action("back");
            Assert.True(Menus.Main["root"].Active || Core.mainMenu.IsOpen);

            Settings.sound = 1;
            Settings.grid = true;
            // Both values were overwritten just before, so Load has to bring back the saved 0.75
            // and false.
            Settings.Load();
            Assert.Equal(0.75, Settings.sound, 3);
            Assert.False(Settings.grid);
            Settings.sound = 1;
            Settings.grid = true;
            // Restores full sound and the grid on, and saves them for later tests.
            Settings.Save();
        }

        [Fact]
        public void FameShowsTheCreditsAndQuitAsksFirst()
        {
            Core.mainMenu.Action("credits");
            fixture.Seconds(0.1);
            Assert.True(Menus.Main["credits"].Active);
            Core.mainMenu.Action("back");
            Core.mainMenu.Action("quit");
            fixture.Seconds(0.1);
            Assert.True(Menus.Main["quit"].Active);
            Core.mainMenu.Action("root");
            fixture.Seconds(0.1);
            Assert.True(Menus.Main["root"].Active);
        }

        [Fact]
        public void MovingThroughAMenuPlaysItsSoundAtTheSoundVolume()
        {
            Menu root = Menus.Main["root"];
            Settings.sound = 0.5;
            int playing = Sound.playing.Count;
            GameControls.Down = false;
            root.Input(Play.Frame);
            GameControls.Down = true;
            // Down is pressed on a frame after it was released, which moves the selection once and
            // plays exactly one sound.
            root.Input(Play.Frame);
            GameControls.Down = false;
            Assert.Equal(playing + 1, Sound.playing.Count);
            Assert.Equal(0.5f, Sound.playing.Last().Volume);

            // The tune slider changes what is already playing.
            Settings.sound = 0.2;
            // UpdateAll applies the new sound volume to the sounds already playing.
            Sound.UpdateAll(Play.Frame);
            Assert.Equal(0.2f, Sound.playing.Last().Volume, 3);
            Settings.sound = 1;
        }

        [Fact]
        public void MusicFadesToTheTrackOfTheStateAtTheMusicVolume()
        {
            Settings.musicVolume = 0.6;
            // After 0.6 seconds of fading, the title track plays at the music volume and the game
            // track is silent.
            fixture.Seconds(0.6);
            Assert.Equal(0.6f, Music.title.Volume, 3);
            Assert.Equal(0f, Music.game.Volume);
            Core.SetState(Core.State.Editor);
            fixture.Seconds(0.6);
            Assert.Equal(0f, Music.title.Volume);
            // In the Editor state, the tracks swap: the game track is at the music volume and the
            // title track is silent.
            Assert.Equal(0.6f, Music.game.Volume, 3);
            // Restores the music volume and the title state so later tests are not affected.
            Settings.musicVolume = 1;
            Core.SetState(Core.State.Title);
        }
    }
}
