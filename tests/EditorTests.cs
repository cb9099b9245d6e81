/*
 * Drives the shared Core.editor through its control fields: each step sets the mouse and
 * EditControls, then calls editor.Edit for a frame, and the test asserts on the edited level, the
 * test-play copy or the menus. Mouse converts game pixels to the screen pixels Input holds, and
 * Controls sets every edit control on each call, so nothing held in one step leaks into the next.
 * Choose and PaintAt each hold a control for one frame and release it for the next, so the editor
 * sees both the press and the release. The constructor resets the static editor before each test,
 * because every test shares it.
 */
using System;
using System.IO;
using System.Linq;
using SmashBox;
using Xunit;

namespace SmashBox.Tests
{
    /// <summary>
    /// The editor as its controls drive it, the mouse given in game pixels.
    /// </summary>
    [Collection("Core")]
    public class EditorTests
    {
        CoreFixture fixture;
        /// <summary>
        /// The same static editor for every test in this class, which is why the constructor resets
        /// it.
        /// </summary>
        Editor editor = Core.editor;

        public EditorTests(CoreFixture fixture)
        {
            this.fixture = fixture;
            // The order matters: the state is set to Editor first, StopTest ends any test play a
            // previous test left running, New gives an empty level, and Controls releases every
            // edit control.
            Core.SetState(Core.State.Editor);
            editor.StopTest();
            editor.New();
            Controls();
        }

        static void Mouse(int x, int y)
        {
            // The cast truncates the scaled value. For example, with a PixelScale of 3, x 100
            // becomes screen x 300.
            Input.MouseX = (int)(x * Renderer.PixelScale);
            Input.MouseY = (int)(y * Renderer.PixelScale);
        }

        /// <summary>
        /// A zero means released. Every field is written on each call, including the ones that take
        /// no parameter here.
        /// </summary>
        static void Controls(int paint = 0, int erase = 0, int pick = 0, int leftRing = 0, int rightRing = 0)
        {
            EditControls.Paint = paint;
            EditControls.Erase = erase;
            EditControls.Pick = pick;
            EditControls.LeftRing = leftRing;
            EditControls.RightRing = rightRing;
            EditControls.PlacePlayer = EditControls.PlaceEnd = EditControls.TriggerMore = EditControls.TriggerLess = 0;
            EditControls.GroundUp = EditControls.GroundDown = 0;
            EditControls.Scroll = 0;
        }

        /// <summary>
        /// Holds a ring control while pointing from the screen's centre, then lets go.
        /// </summary>
        void Choose(bool items, int dx, int dy)
        {
            // 212,120 is the centre the ring measures from, so dx and dy give the pointer's
            // direction. An offset of 0,-40 points straight up.
            Mouse(212 + dx, 120 + dy);
            // Items are chosen with the right ring and the other brushes with the left ring.
            Controls(leftRing: items ? 0 : 1, rightRing: items ? 1 : 0);
            editor.Edit(Play.Frame);
            Controls();
            // The ring is released on this second frame, and the release is what settles the
            // choice.
            editor.Edit(Play.Frame);
        }

        void PaintBox(int x, int y)
        {
            // Target 0 of the left ring points straight up, and RingsChooseBrushes… shows that
            // this target is the Box brush.
            Choose(false, 0, -40);
            PaintAt(x, y);
        }

        void PaintAt(int x, int y)
        {
            Mouse(x, y);
            Controls(paint: 1);
            editor.Edit(Play.Frame);
            Controls();
            editor.Edit(Play.Frame);
        }

        [Fact]
        public void TheRingTargetsTheChoiceItsPointerIsTurnedTo()
        {
            Ring ring = new Ring() { open = true };
            // Each offset is paired with the target it should select: up gives 0, right 3, down 6
            // and left 9, and the two diagonals give 2 and 11.
            foreach (var (dx, dy, target) in new[] { (0, -40, 0), (35, -20, 2), (40, 0, 3), (0, 40, 6), (-40, 0, 9), (-20, -35, 11) })
            {
                Mouse(212 + dx, 120 + dy);
                ring.Update(Play.Frame);
                Assert.Equal(target, ring.target);
            }
            // Near the centre the target stays.
            Mouse(213, 121);
            ring.Update(Play.Frame);
            // The pointer is only one pixel off centre, so target 11 from the last loop pass is
            // kept.
            Assert.Equal(11, ring.target);
        }

        [Fact]
        public void RingsChooseBrushesThatPaintAndPickAndEraseFollowTheCursor()
        {
            Choose(false, 0, -40);
            PaintAt(100, 200);
            Choose(true, 0, -40);
            PaintAt(160, 200);
            // Skip(1) passes over the player, which New adds first. The expected positions show
            // that painting snaps to 32-pixel cells: 100,200 becomes 96,192 and 160,200 becomes
            // 160,192.
            Assert.Equal(new[] { "Box 96 192", "Battery 160 192" }, editor.level.entities.Skip(1).Select(e => (string)e.Atom));
            Assert.True(editor.unsaved);

            // Pick takes the brush of the Battery under the cursor; over the player, no brush.
            Mouse(170, 210);
            // The point 170,210 falls inside the Battery's cell at 160,192, so the pick takes the
            // Battery brush.
            Controls(pick: 1);
            editor.Edit(Play.Frame);
            PaintAt(240, 200);
            Assert.IsType<Battery>(editor.level.entities.Last());
            // Moving the player to the top puts it under the cursor at 10,1. Picking there must
            // clear the brush, so the paint that follows adds nothing.
            editor.level.Player.y = 0;
            Mouse(10, 1);
            Controls(pick: 1);
            editor.Edit(Play.Frame);
            int count = editor.level.entities.Count;
            PaintAt(300, 200);
            Assert.Equal(count, editor.level.entities.Count);

            Mouse(100, 200);
            Controls(erase: 1);
            editor.Edit(Play.Frame);
            Assert.False(Play.Has<Box>(editor.level));
            // Erase is still held from the step above, and erasing over the player must leave it
            // in place.
            Mouse(10, 1);
            editor.Edit(Play.Frame);
            Assert.True(Play.Has<Player>(editor.level));
        }

        [Fact]
        public void ThePlayerTheEndTriggersAndGroundArePlaced()
        {
            Mouse(100, 100);
            Controls();
            EditControls.PlacePlayer = 1;
            // TriggerMore is pressed in the same frame, so the Plug painted next carries trigger
            // 1.
            EditControls.TriggerMore = 1;
            editor.Edit(Play.Frame);
            // The player is placed at 104,104 for a cursor at 100,100.
            Assert.Equal((104.0, 104.0), (editor.level.Player.x, editor.level.Player.y));

            // The right ring's target 11 gives the Plug brush.
            Choose(true, -20, -35);
            PaintAt(200, 200);
            Assert.Equal(1, editor.level.entities.OfType<Plug>().Single().trigger);

            Mouse(300, 100);
            Controls();
            EditControls.GroundUp = 1;
            editor.Edit(Play.Frame);
            Controls();
            EditControls.PlaceEnd = 1;
            editor.Edit(Play.Frame);
            // GroundUp with the cursor at x 300 adds one Ground at y 216. PlaceEnd, with the same
            // cursor, gives a width of 424.
            Assert.Equal(216, editor.level.entities.OfType<Ground>().Single().y);
            Assert.Equal(424, editor.level.width);

            EditControls.PlaceEnd = 0;
            // GroundDown at the same cursor removes the Ground again.
            EditControls.GroundDown = 1;
            editor.Edit(Play.Frame);
            Assert.False(Play.Has<Ground>(editor.level));
        }

        [Fact]
        public void TestPlayRunsACopyThatItsMenuRestartsAndLeaves()
        {
            PaintBox(100, 200);
            editor.StartTest();
            Level first = editor.sim;
            Assert.True(editor.testing);
            Play.Run(editor.sim, 0.5);
            // The player in sim has fallen during the run while the edited level's player has not
            // moved, which shows that sim is a separate copy.
            Assert.NotEqual(editor.level.Player.y, editor.sim.Player.y);

            Core.testMenu.Open("test pause");
            Core.testMenu.Action("test restart");
            // A restart builds a new sim object instead of reusing the old one.
            Assert.NotSame(first, editor.sim);
            Core.testMenu.Action("test options");
            Assert.True(Menus.Testing["test options"].Active);
            Core.testMenu.Action("test quit");
            Assert.False(editor.testing);
            // After quitting, the edited level still holds just its player and the painted Box.
            Assert.Equal(2, editor.level.entities.Count);
        }

        [Fact]
        public void TheMenuSavesANamedLevelThatIsListedAndOpensBack()
        {
            PaintBox(100, 200);
            editor.level.name = "Editor Test";
            editor.level.author = "tester";
            try
            {
                Core.editMenu.Action("edit save");
                // Saving writes Levels/<name>.lvl and adds the path to CustomLevel.filepaths.
                Assert.True(File.Exists("Levels/Editor Test.lvl"));
                Assert.Contains("Levels/Editor Test.lvl", CustomLevel.filepaths);

                editor.New();
                Assert.Equal("", editor.level.name);
                // Loads the saved file by name and extension, and LoadAtom applies the parsed text
                // to the editor.
                Briefcase.Data.Load("Editor Test", "lvl", text => editor.LoadAtom(Atom.Parse(text)));
                Assert.Equal("tester", editor.level.author);
                Assert.True(Play.Has<Box>(editor.level));

                // Leaving with changes asks first.
                editor.unsaved = true;
                Core.editMenu.Action("edit quit");
                Assert.True(Menus.Editor["editor unsaved"].Active);
            }
            finally
            {
                // The finally block deletes the file even if an assertion fails, so the next run
                // starts without it.
                File.Delete("Levels/Editor Test.lvl");
            }
        }

        [Fact]
        public void CtrlSAndCtrlLGoThroughTheFileDialogs()
        {
            string path = Path.Combine(Path.GetTempPath(), "smashbox-dialog-test");
            // The dialogs read their answer from Console.In. The original reader is kept here and
            // restored in the finally block.
            TextReader input = Console.In;
            try
            {
                PaintBox(100, 200);
                Console.SetIn(new StringReader(path + "\n"));
                editor.SaveDialog();
                // The dialog adds the .lvl extension to the name it is given.
                Assert.True(File.Exists(path + ".lvl"));

                // A file that cannot be written is not kept as the last one saved.
                Console.SetIn(new StringReader(Path.Combine(path, "level") + "\n"));
                // The path of the file just written is now used as a folder, so this save cannot
                // succeed.
                editor.SaveDialog();
                Assert.Equal(path + ".lvl", Scribe.lastFile);

                editor.New();
                // Loading takes the full file name, extension included.
                Console.SetIn(new StringReader(path + ".lvl\n"));
                editor.LoadDialog();
                Assert.True(Play.Has<Box>(editor.level));

                // An empty answer cancels.
                editor.New();
                Console.SetIn(new StringReader("\n"));
                editor.LoadDialog();
                Assert.False(Play.Has<Box>(editor.level));
            }
            finally
            {
                Console.SetIn(input);
                File.Delete(path + ".lvl");
            }
        }
    }
}
