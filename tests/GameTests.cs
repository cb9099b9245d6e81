/*
 * Runs the whole game through the static Core, Game, Progress and Menus, and fixture.Seconds
 * advances real Core frames. The tests go from menu actions into gameplay and check the resulting
 * state, stage number, saved progress and pause menus. Each test first turns hardcore off, since
 * Game.hardcore is static and one test sets it. Progress is shared between tests, so the tests
 * compare against values read beforehand or set the entries they depend on. Game.Continue(i)
 * starts stage i + 1, and Progress.all[i] belongs to that stage.
 */
using System.IO;
using System.Linq;
using SmashBox;
using Xunit;

namespace SmashBox.Tests
{
    /// <summary>
    /// Play from the menus through the stages, run by the real Core's frames.
    /// </summary>
    [Collection("Core")]
    public class GameTests
    {
        CoreFixture fixture;

        public GameTests(CoreFixture fixture)
        {
            this.fixture = fixture;
            Game.hardcore = false;
        }

        void FinishStage()
        {
            // Places the player 12 pixels short of the right edge. For example, with a width of
            // 848 this is x 836. Half a second is then enough to finish the stage.
            Game.level.Player.x = Game.level.width - 12;
            fixture.Seconds(0.5);
        }

        [Fact]
        public void NormalPlaysTheIntroThenEachFinishedStageLoadsTheNextAndIsSaved()
        {
            Core.ToTitle();
            Core.mainMenu.Action("start normal");
            fixture.Seconds(0.5);
            // Starting a normal game shows the intro first.
            Assert.Equal(Core.State.Intro, Core.state);

            // What the intro does once read.
            Core.ToGame();
            fixture.Seconds(0.5);
            Assert.Equal(Core.State.Gameplay, Core.state);
            Assert.Equal(1, Game.stage);
            // The win count is read before finishing, because earlier tests may already have
            // stored wins.
            int wins = Progress.Current.wins;
            FinishStage();
            Assert.Equal(2, Game.stage);

            // Rereads the progress file to check that finishing stage 1 was saved: one more win,
            // and a fastest time above zero.
            Progress.LoadComplete(File.ReadAllText("progress"));
            Assert.Equal(wins + 1, Progress.all[0].wins);
            Assert.True(Progress.all[0].fastest > 0);
        }

        [Fact]
        public void HardcoreSendsADeathBackToStageOneAndCountsARun()
        {
            Game.hardcore = true;
            Core.ToGame();
            fixture.Seconds(0.5);
            FinishStage();
            Assert.Equal(2, Game.stage);
            int runs = Progress.hardcoreRuns;

            Game.level.Player.Destroy();
            fixture.Seconds(3.5);
            Assert.True(Game.isDead);
            // In hardcore, death leaves the pause menu closed even after 3.5 seconds.
            Assert.False(Core.pauseMenu.IsOpen);
            // Any main button on the death screen restarts.
            Game.RestartCurrent();
            fixture.Seconds(0.5);
            Assert.Equal(1, Game.stage);
            // Restarting after a death in hardcore goes back to stage 1 and counts one more run.
            Assert.Equal(runs + 1, Progress.hardcoreRuns);
        }

        [Fact]
        public void ContinueListsTheStagesPlayedAndStartsThePickedOne()
        {
            Game.Continue(0);
            fixture.Seconds(0.5);
            FinishStage();
            Core.ToTitle();
            Core.mainMenu.Action("play");
            // After a stage has been played, the first stamp of the play menu is enabled.
            Assert.True(Menus.Main["play"].stamps[0].enabled);
            Core.mainMenu.Action("pick level");
            GameLevelStamp[] stages = Menus.Main["pick level"].stamps.OfType<GameLevelStamp>().ToArray();
            // The level picker has one GameLevelStamp for each Progress entry, so stages[1] starts
            // stage 2.
            Assert.Equal(Progress.all.Count, stages.Length);

            stages[1].Action();
            fixture.Seconds(0.5);
            Assert.Equal(2, Game.stage);
            Assert.Equal(Core.State.Gameplay, Core.state);
        }

        [Fact]
        public void PauseSkipsByItsRulesAndDeathOpensTheDeadMenuAfterThreeSeconds()
        {
            Game.Continue(0);
            fixture.Seconds(0.5);
            Core.pauseMenu.Start();
            double time = Game.level.time;
            fixture.Seconds(0.3);
            // While paused, the level clock does not advance.
            Assert.Equal(time, Game.level.time);
            Core.pauseMenu.Action("game continue");
            Assert.False(Core.pauseMenu.IsOpen);

            // Three stages marked skipped use up the three skips: an unwon stage then cannot be
            // skipped, a won one always can.
            while (Progress.all.Count < 6)
                Progress.all.Add(new Progress());
            // Stages 1, 3 and 4 are marked skipped, and no stage is won or secret.
            for (int i = 0; i < 6; i++)
            {
                Progress.all[i].skipped = i == 0 || i == 2 || i == 3;
                Progress.all[i].secret = false;
                Progress.all[i].wins = 0;
            }
            Game.Continue(1);
            fixture.Seconds(0.5);
            Core.pauseMenu.Action("game skip");
            fixture.Seconds(0.5);
            // Stage 2 is unwon and the three skips are used up, so the skip is refused and the
            // game stays on stage 2.
            Assert.Equal(2, Game.stage);
            Progress.all[1].wins = 1;
            Core.pauseMenu.Action("game skip");
            fixture.Seconds(0.5);
            // Once stage 2 counts a win, the skip goes through to stage 3.
            Assert.Equal(3, Game.stage);

            Game.level.Player.Destroy();
            fixture.Seconds(2);
            Assert.False(Core.pauseMenu.IsOpen);
            fixture.Seconds(1.5);
            // In normal play, the dead menu is still closed 2 seconds after the death but open by
            // 3.5 seconds.
            Assert.True(Core.pauseMenu.IsOpen);
            Assert.True(Menus.Pause["dead"].Active);
            Core.pauseMenu.Action("game restart");
            fixture.Seconds(0.5);
            Assert.False(Game.isDead);
            // A restart from the dead menu replays the same stage, 3.
            Assert.Equal(3, Game.stage);
        }

        [Fact]
        public void EightPunchesOnTheCoreEndTheGameWithTheEndingAndCredits()
        {
            // Pads Progress.all to 99 entries before Continue(99) is called.
            while (Progress.all.Count < 99)
                Progress.all.Add(new Progress());
            Game.Continue(99);
            fixture.Seconds(0.5);
            Assert.True(Game.IsFinalLevel);
            Assert.Equal(424, Game.level.width);
            for (int i = 0; i < 8; i++)
            {
                // Each punch is thrown from the same spot, 180,100, with a quarter second between
                // punches.
                Game.level.Player.x = 180;
                Game.level.Player.y = 100;
                Play.Punch(Game.level, 0.25);
            }
            Play.Press();
            Assert.True(Game.computerDestroyed == false);
            // Right after the eighth punch the computer is not yet destroyed. It is destroyed 12.5
            // seconds later, and the state is then Ending.
            fixture.Seconds(12.5);
            Assert.True(Game.computerDestroyed);
            Assert.Equal(Core.State.Ending, Core.state);

            // What the ending does once read.
            Core.ToCredits();
            fixture.Seconds(0.2);
            // Going to the credits lands on Title with the credits menu active.
            Assert.Equal(Core.State.Title, Core.state);
            Assert.True(Menus.Main["credits"].Active);
        }
    }
}
