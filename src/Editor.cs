/*
 * Runs the level editor. Each frame, Update either steps a test copy of the level while the test
 * menu is closed, or handles editing input while the edit menu is closed and the window is active.
 * Edit drives the selection ring, cursor, camera and the paint, pick and erase tools, which share
 * the brush, trigger and erasetimer fields. Render draws the editable level with trigger labels, a
 * preview of the current brush, and the cursor. Loading goes through system dialogs or
 * Briefcase.Data callbacks into ReadLevel and LoadAtom, which switch the game into editor state.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using System.Linq;

namespace SmashBox
{   
    public class Editor
    {
        public Level level = new Level();
        /// <summary>
        /// Test copy, rebuilt from level's serialized text on each StartTest, so playing in it
        /// leaves level untouched.
        /// </summary>
        public Level sim = new Level();
        public bool testing;
        private Cursor cursor = new Cursor();
        private Ring ring = new Ring();
        double camposition = -200;
        double camvelocity;
        /// <summary>
        /// Counts down after an erase; while it is above zero, the brush preview is hidden.
        /// </summary>
        double erasetimer;
        int brush, trigger;
        public bool unsaved;
        /// <summary>
        /// Set when a Paint press is used to close the ring. It blocks painting and reopening the
        /// ring until both ring buttons and Paint are released.
        /// </summary>
        bool ignore;
        public void Update(double d)
        {
            if (!testing)
            {
                // Ctrl shortcuts for save, load and new act only when Input.KeyTime reports
                // exactly 1 for the letter key.
                if (Input.KeyDown(Keys.RightControl) || Input.KeyDown(Keys.LeftControl))
                    if (Input.KeyTime(Keys.S) == 1)
                        SaveDialog();
                if (Input.KeyDown(Keys.RightControl) || Input.KeyDown(Keys.LeftControl))
                    if (Input.KeyTime(Keys.L) == 1)
                        LoadDialog();
                if (Input.KeyDown(Keys.RightControl) || Input.KeyDown(Keys.LeftControl))
                    if (Input.KeyTime(Keys.N) == 1)
                        New();
            }

            if (testing && !Core.testMenu.IsOpen)
                sim.Update(d);
            else if (!testing && !Core.editMenu.IsOpen && Core.Instance.IsActive)
                Edit(d);
        }
        public void Render()
        {
            Renderer.LowRes();

            if (testing)
            {
                sim.Render();
                return;
            }

            level.RenderForEditing();

            // Labels each entity whose trigger is zero or above with that number, shifted into
            // screen space by the camera.
            level.entities.ForEach(e =>
            {
                if (e.trigger >= 0)
                    Data.fontSmall.Draw(e.trigger.ToString(), new Rectangle(4 + (int)e.x - level.camera, 4 + (int)e.y - e.offset, 32, 32));
            });

            // Shades everything right of level.width in translucent red to show where the level
            // ends.
            Renderer.ColorBox(level.width - level.camera, 0, 320, 240, new Color(1, 0, 0, 0.5f), 1);

            Renderer.EndBatch();

            cursor.height = 0;

            if (erasetimer <= 0)
            {
                Entity template = Entity.ByNumber(brush);
                if (template != null)
                {
                    // Places the preview the way Paint places a real entity, including the 8-pixel
                    // shift for Player, so the preview shows where a click will put it.
                    cursor.height = template is Ground ? 32 : template.h;
                    cursor.top = template.offset;
                    template.x = cursor.cx;
                    template.y = cursor.cy + template.offset;
                    if (template is Player)
                    {
                        template.y += 8;
                        template.x += 8;
                        cursor.height = 32;
                    }
                    template.level = level;
                    template.DrawEdit();
                    Renderer.EndBatch();

                    // Same set of types that get the trigger number in Paint.
                    if (template is Button || template is BoomBox || template is NitroBox || template is Plug || template is Mover || template is Lifter || template is Spring || template is Spikes)
                        Data.fontSmall.Draw(trigger.ToString(), new Rectangle(4 + (int)template.x - level.camera, 4 + (int)template.y - template.offset, 32, 32));
                }
            }

            if (!ring.open)
                cursor.Draw();

            Renderer.EndBatch();
        }
        public void DrawRingOverlay()
        {
            // 212 and 120 are the centre of the 424 by 240 low-res screen, scaled to output
            // pixels.
            ring.Draw((int)(212 * Renderer.PixelScale), (int)(120 * Renderer.PixelScale));
            Renderer.EndBatch();
        }
        public void Edit(double d)
        {
            UpdateRing(d);

            cursor.level = level;
            if (!ring.open)
                cursor.Update(d);
            MoveCamera(d);

            erasetimer -= d;
            // The clamp below runs every frame: it keeps width between 424 and Level.MaxWidth and
            // rounds down to a multiple of 8, so 437 becomes 432.
            if (EditControls.PlaceEnd > 0)
                level.width = (int)cursor.x + level.camera;
            level.width = level.width.Clamp(424, Level.MaxWidth) / 8 * 8;

            // Moves the player to the cursor with the same 8-pixel offset as Paint, but not while
            // either Ctrl key is held.
            if (!Input.KeyDown(Keys.RightControl) && !Input.KeyDown(Keys.LeftControl) && EditControls.PlacePlayer > 0)
            {
                level.Player.x = cursor.cx + 8;
                level.Player.y = cursor.cy + 8;
            }

            if (EditControls.TriggerLess == 1)
                trigger--;
            if (EditControls.TriggerMore == 1)
                trigger++;
            trigger = trigger.Clamp(0, 99);

            // Pick, Paint and Erase are exclusive, in that order of priority. Pick fires only when
            // its value is 1, the others whenever their value is above 0.
            if (EditControls.Pick == 1)
                Pick();
            else if (EditControls.Paint > 0)
                Paint();
            else if (EditControls.Erase > 0)
                Erase();

            if (EditControls.GroundUp == 1)
                GroundUp();
            if (EditControls.GroundDown == 1)
                GroundDown();
        }
        void UpdateRing(double d)
        {
            bool wasOpen = ring.open;
            bool wasItems = ring.items;

            if (EditControls.LeftRing == 0 && EditControls.RightRing == 0 && EditControls.Paint == 0)
                ignore = false;
            // The ring opens while exactly one ring button is held and ignore is clear; ^ binds
            // tighter than &&. The right button selects the item ring.
            ring.open = !ignore && EditControls.LeftRing > 0 ^ EditControls.RightRing > 0;
            ring.items = EditControls.RightRing > 0;
            ring.Update(d);

            // Closing the ring commits its target as the brush. The item ring maps to 13 and up,
            // the other ring to 1 through 12, the same numbers Pick produces.
            if (wasOpen && !ring.open)
                brush = wasItems ? ring.target + 13 : ring.target + 1;

            // Pressing Paint while the ring is open sets ignore. The ring then closes on the next
            // update, which commits the choice, and that press never paints.
            if (ring.open && EditControls.Paint > 0)
                ignore = true;
        }
        void MoveCamera(double d)
        {
            double vel = EditControls.Scroll;
            // With no scroll input, velocity decays by a factor of 1 - 8d per frame (about 0.87 at
            // 60 fps). With input, it grows by 64 times the scroll value per second, limited to 24
            // times that value.
            camvelocity = vel == 0 ? camvelocity * (1 - d * 8) : camvelocity + vel * d * 64;
            if (vel != 0)
                camvelocity = camvelocity.Clamp(24 * -vel, 24 * +vel);
            // When the output is narrower than 424 pixels, the camera may move left of 0 by half
            // the difference.
            int padding = (424 - Renderer.PixelWidth) / 2;

            camposition = (camposition += camvelocity).Clamp(-padding, level.width - 160);
            level.camera = (int)camposition.Clamp(-padding, level.width);
        }
        void Paint()
        {
            if (ignore)
                return;

            unsaved = true;
            erasetimer = 0;
            int x = cursor.cx, y = cursor.cy;
            Entity template = Entity.ByNumber(brush);

            if (template != null)
            {
                bool isSurface = template is Ice || template is Goo;

                // Placement rules. An Emblem needs no other Emblem overlapping its cell. Ice and
                // Goo need another entity at exactly this x with y within 2 pixels, and no Ice or
                // Goo already there. Anything else needs no non-Emblem overlap. && binds tighter
                // than ||, so each line is one whole case.
                if (template is Emblem && !level.entities.Any(e => e is Emblem && e.Overlaps(x, y + template.offset, 32, template.h))
                    || !isSurface && !(template is Emblem) && !level.entities.Any(e => !(e is Emblem) && e.Overlaps(x, y + template.offset, 32, template.h))
                    || isSurface && level.entities.Any(e => !(e is Ice || e is Goo) && e.x == x && e.y >= y - 2 && e.y <= y + 2)
                        && !level.entities.Any(e => (e is Ice || e is Goo) && e.Overlaps(x, y + template.offset, 32, template.h)))
                {
                    template.x = x;
                    template.y = y + template.offset;
                    if (template is Player)
                    {
                        template.x += 8;
                        template.y += 8;
                    }
                    if (template is Button || template is BoomBox || template is NitroBox || template is Plug || template is Mover || template is Lifter || template is Spring || template is Spikes)
                        template.trigger = trigger;
                    // The brush entity object itself is added; trigger is set only on types that
                    // use one.
                    level.Add(template);
                }
            }
        }
        void Pick()
        {
            erasetimer = 0;
            // The first entity in list order under the cursor point decides the brush.
            Entity target = level.entities.FirstOrDefault(ent => ent.Overlaps(cursor.x + level.camera, cursor.y, 1, 1));
            // These are the brush numbers that are later passed to Entity.ByNumber. An unlisted
            // type or empty space gives 0. The first matching test wins, so order matters if any
            // listed type derives from another.
            brush = target is Box ? 1 :
            target is ToughBox ? 2 :
            target is MiteBox ? 3 :
            target is RotBox ? 4 :
            target is SteelBox ? 5 :
            target is TrickBox ? 6 :
            target is GreasyBox ? 7 :
            target is GreasySteelBox ? 8 :
            target is InvisiBox ? 9 :
            target is SteelInvisiBox ? 10 :
            target is BoomBox ? 11 :
            target is NitroBox ? 12 :
            target is Battery ? 13 :
            target is Jelly ? 14 :
            target is Spring ? 15 :
            target is Spikes ? 16 :
            target is Button ? 17 :
            target is Platform ? 18 :
            target is Dropper ? 19 :
            target is Mover ? 20 :
            target is Lifter ? 21 :
            target is Ice ? 22 :
            target is Goo ? 23 :
            target is Plug ? 24 :
            0;
        }
        void Erase()
        {
            // Removes every entity under the cursor point except the Player. erasetimer then hides
            // the preview for 0.24 s after the last erase frame.
            level.entities.RemoveAll(e => !(e is Player) && e.Overlaps((int)cursor.x + level.camera, (int)cursor.y, 1, 1));
            erasetimer = 0.24;
            unsaved = true;
        }
        void GroundUp()
        {
            // Works on the 32-pixel column under the cursor; cx 75 snaps to x 64.
            int x = cursor.cx / 32 * 32;
            var entities = level.entities.Where(e => e.Overlaps(x, 0, 32, 240)).ToList();
            // Uses the column's Ground, or a new one at y 224 that becomes 216 once raised. Each
            // press raises it by 8, stopping at y 32.
            Ground ground = entities.FirstOrDefault(e => e is Ground) as Ground ?? new Ground { x = x, y = 224 };
            if (ground.y > 32)
                ground.y -= 8;
            // Entities the ground now overlaps are removed, possibly including the ground itself,
            // so it is added back afterward.
            entities.ForEach(e =>
            {
                if (e.Overlaps(ground))
                    level.entities.Remove(e);
            });
            level.Add(ground);
        }
        void GroundDown()
        {
            int x = cursor.cx / 32 * 32;
            var entities = level.entities.Where(e => e.Overlaps(x, 0, 32, 240)).ToList();
            Ground ground = entities.FirstOrDefault(e => e is Ground) as Ground ?? new Ground { x = x, y = 224 };
            // Lowers the ground by 8 until it reaches y 224. A ground that reaches 224 is not
            // added back after the overlap pass.
            if (ground.y < 224)
                ground.y += 8;
            entities.ForEach(e =>
            {
                if (e.Overlaps(ground))
                    level.entities.Remove(e);
            });
            if (ground.y < 224)
                level.Add(ground);
        }
        public void New()
        {
            Core.editMenu.Close();
            Core.testMenu.Close();
            ring.open = false;
            level = new Level();
            unsaved = false;
            BackgroundSequence.Randomize();
        }
        public void StartTest()
        {
            Core.editMenu.Close();
            Core.testMenu.Close();
            sim = new Level(level.Write());
            testing = true;
        }
        public void StopTest()
        {
            testing = false;
            Core.editMenu.Close();
            Core.testMenu.Close();
        }
        public void SaveDialog()
        {
            ring.Close();
            if (Settings.fullscreen)
                Renderer.SetFullscreen(false);
            Scribe.Save(level.Write());
        }
        public void LoadDialog()
        {
            ring.Close();
            if (Settings.fullscreen)
                Renderer.SetFullscreen(false);
            ReadLevel(Scribe.Load());
        }
        public void Save()
        {
            // A level name is required; any '*' in it becomes '_' in the file name.
            if (level.name == "")
                return;
            ring.Close();
            Briefcase.Data.Save(level.Write(), level.name.Replace("*", "_"), "lvl", SaveComplete);
        }
        public void SaveComplete(bool success)
        {
            // After a save, the custom level file list is refreshed whether or not the save
            // succeeded.
            Briefcase.Data.List("maps", CustomLevel.SetCustomLevelFiles);
        }
        public void LoadFile(string fn)
        {
            ring.Close();
            Briefcase.Data.Load(fn, "lvl", ReadLevel);
        }
        void ReadLevel(string text)
        {
            // An empty string, as Scribe.Load returns on cancel, loads nothing. Parse and read
            // exceptions are swallowed, so the menu and state switch in LoadAtom only happen on
            // success.
            if (text == "")
                return;
            try
            {
                LoadAtom(Atom.Parse(text));
            }
            catch { }
        }
        public void LoadAtom(Atom atom)
        {
            // Reads into the existing Level object, then moves from the main menu into the editor.
            level.Read(atom);
            Core.mainMenu.Close();
            Core.editMenu.Start();
            Core.state = Core.State.Editor;
        }
    }
}
