/*
 * Runs the shared Core through its menus to check custom levels. It covers playing the bundled
 * sample from the custom list and coming back to that list on finishing, opening a saved level in
 * the editor, and the custom list following files added to and deleted from Levels. It also checks
 * that a texture is reloaded when its file changes. Within polls a condition between short frame
 * steps, because a list or texture changes only after some frames have run, and it fails the test
 * only once its time limit is spent.
 */
using System;
using System.IO;
using System.Linq;
using SmashBox;
using Xunit;

namespace SmashBox.Tests
{
    /// <summary>
    /// Saved levels under Play > Custom and Make > Existing, and the folders watched while the game
    /// runs.
    /// </summary>
    [Collection("Core")]
    public class CustomTests
    {
        CoreFixture fixture;

        public CustomTests(CoreFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// Runs frames until done, for at most the given seconds.
        /// </summary>
        bool Within(double seconds, Func<bool> done)
        {
            // Each step is 0.05 seconds, three frames. Within(3, ...) therefore takes at most 60
            // steps, 180 frames, and stops early once done is true.
            for (int i = 0; i < seconds * 20 && !done(); i++)
                fixture.Seconds(0.05);
            return done();
        }

        /// <summary>
        /// The match ignores case because the stamp is first named "sample" after its file and then
        /// "Sample" after the level.
        /// </summary>
        static CustomLevelStamp Listed(string menu, string name)
        {
            // A stamp is named after its file until its level is read, then after the level.
            return Menus.Main[menu].stamps.OfType<CustomLevelStamp>().FirstOrDefault(s => string.Equals(s.name, name, StringComparison.OrdinalIgnoreCase));
        }

        [Fact]
        public void ACustomLevelPlaysAndFinishingItReturnsToTheCustomList()
        {
            Core.ToTitle();
            Core.mainMenu.Action("play");
            Core.mainMenu.Action("pick custom");
            fixture.Seconds(0.1);
            CustomLevelStamp sample = Listed("pick custom", "sample");
            // Highlighting the stamp and running frames is what gets its level read, which renames
            // it.
            Menus.Main["pick custom"].selection = Menus.Main["pick custom"].stamps.IndexOf(sample);
            fixture.Seconds(0.2);
            Assert.Equal("Sample", sample.name);

            sample.Action();
            fixture.Seconds(0.5);
            Assert.Equal(Core.State.Custom, Core.state);
            Assert.Equal("Sample", Game.level.name);
            // Puts the player 12 pixels short of the level's right edge, so the next Level.Update
            // sees its right side pass width and marks the level finished.
            Game.level.Player.x = Game.level.width - 12;
            fixture.Seconds(0.5);
            Assert.True(Core.mainMenu.IsOpen);
            Assert.True(Menus.Main["pick custom"].Active);
            Assert.Equal(Core.State.Title, Core.state);

            // Back is held for one frame with the keyboard's reading switched off, as Escape would.
            Input input = Core.Instance.Components.OfType<Input>().Single();
            // The finally block turns input back on even when a frame throws, so later tests still
            // read the keyboard.
            input.Enabled = false;
            try
            {
                GameControls.Back = true;
                GameControls.BackTime = 1;
                fixture.Seconds(1 / 60.0);
            }
            finally
            {
                input.Enabled = true;
            }
            fixture.Seconds(0.1);
            // From the custom list, Back goes to the root menu without opening the pause menu.
            Assert.False(Core.pauseMenu.IsOpen);
            Assert.True(Menus.Main["root"].Active);
        }

        [Fact]
        public void ExistingOpensASavedLevelInTheEditor()
        {
            // Builds the stamp directly with category "edit", skipping menu navigation, so only
            // the stamp's Action decides where the level opens.
            CustomLevelStamp stamp = new CustomLevelStamp() { category = "edit", data = Atom.Parse(Scribe.Read("Levels/sample.lvl")) };
            stamp.Action();
            Assert.Equal(Core.State.Editor, Core.state);
            Assert.Equal("Sample", Core.editor.level.name);
            // A Jelly from the saved file shows the entities were loaded along with the name.
            Assert.True(Play.Has<Jelly>(Core.editor.level));
        }

        [Fact]
        public void TheCustomListFollowsTheLevelsFolder()
        {
            Core.ToTitle();
            Core.mainMenu.Action("play");
            Core.mainMenu.Action("pick custom");
            // The file goes into the real Levels folder, and the finally block deletes it so a
            // failed assertion leaves no extra level in the list.
            string path = "Levels/watched.lvl";
            try
            {
                // A level with no author line is listed and read when highlit.
                File.WriteAllText(path, "name: watched\nwidth: 424\nBox 96 192\n");
                Assert.True(Within(3, () => CustomLevel.filepaths.Contains(path)));
                fixture.Seconds(0.1);
                Menu menu = Menus.Main["pick custom"];
                CustomLevelStamp watched = Listed("pick custom", "watched");
                menu.selection = menu.stamps.IndexOf(watched);
                fixture.Seconds(0.2);
                Assert.NotNull(watched.data);

                // Deleted while the last entry is highlit, the selection stays on the list.
                menu.selection = menu.stamps.Count - 1;
                File.Delete(path);
                Assert.True(Within(3, () => !CustomLevel.filepaths.Contains(path)));
                fixture.Seconds(0.1);
                Assert.Null(Listed("pick custom", "watched"));
                // When the last entry is removed, the selection moves onto the new last entry
                // rather than past the end.
                Assert.Equal(menu.stamps.Count - 1, menu.selection);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void AChangedTextureIsReloaded()
        {
            string path = "Textures/reload-test.png";
            try
            {
                // The copy is 32 pixels wide. It is then overwritten in place with debris.png, 64
                // wide, and the same ManagedTexture object must report the new width.
                File.Copy("Textures/cube.png", path, true);
                ManagedTexture texture = ManagedTexture.Get("reload-test");
                Assert.Equal(32, texture.Width);
                File.WriteAllBytes(path, File.ReadAllBytes("Textures/debris.png"));
                Assert.True(Within(3, () => texture.Width == 64));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
