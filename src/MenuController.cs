/*
 * Runs the game's menu screens: a set of named menus, a stack recording the path of opened menus,
 * and an open flag that decides whether input reaches the top menu. Start resets the stack to the
 * first menu in the dictionary, Open pushes a menu and Back pops one or closes at the root. Update
 * and Draw run every frame, while Action receives named commands and either opens the menu of that
 * name or starts games, editor operations and quitting through Core, Game and editor calls. Option
 * reads and writes Settings values in the numeric form the menus use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SmashBox
{
    public class MenuController
    {
        static ManagedTexture title = ManagedTexture.Get("title");

        Dictionary<string, Menu> menus = new Dictionary<string, Menu>();
        Stack<Menu> stack = new Stack<Menu>();
        /// <summary>
        /// Set elsewhere to make Action ignore commands; Update clears it at the end of each call.
        /// </summary>
        public bool blockEnter;

        /// <summary>
        /// Equal to the top of the stack after Start, Open or Back.
        /// </summary>
        Menu current;
        Menu previous;

        bool open;
        bool wasOpen;

        public Dictionary<string, Menu> Menus
        {
            get { return this.menus; }
            // Assigning menus gives each one this controller, hides them all and restarts on the
            // first; an empty dictionary makes First in Start throw.
            set
            {
                previous = current;
                menus = value;
                foreach (Menu menu in menus.Values)
                {
                    menu.controller = this;
                    menu.Hide();
                }
                Start();
            }
        }

        public bool IsOpen { get { return open; } }

        /// <summary>
        /// Reads menus.Values.First(), so the starting menu depends on the dictionary's enumeration
        /// order.
        /// </summary>
        public void Start()
        {
            stack.Clear();
            stack.Push(menus.Values.First());
            current = stack.Peek();
            current.Start();
            open = true;
        }

        public void Hide()
        {
            open = false;
            current.Hide();
        }

        /// <summary>
        /// Unlike Hide, this leaves the current menu as it is.
        /// </summary>
        public void Close()
        {
            open = false;
        }

        /// <summary>
        /// True when the selected entry of the current menu is a TextInputStamp, which makes the
        /// "back" action do nothing.
        /// </summary>
        public bool BlockBack
        {
            get { return current.stamps[current.selection] as TextInputStamp != null; }
        }

        public void Update(double d)
        {
            if (this.menus == null)
                return;

            // Input is read only when the controller was already open on the previous update, so
            // the frame in which a menu opens takes no input, and only while the current menu's
            // step is 1.
            if (wasOpen && current.step == 1)
                current.Input(d);
            wasOpen = IsOpen;

            foreach (Menu menu in this.menus.Values)
            {
                menu.position = new Vector2(128, title.Height);
                // Every menu is updated each frame, but only the current one is marked active, and
                // only while the controller is open.
                menu.Active = IsOpen && menu == current;
                menu.Update(d);
            }

            blockEnter = false;
        }

        public void Draw()
        {
            if (this.menus == null)
                return;

            // Ends the running batch so the menus draw with non-premultiplied blending, then ends
            // that batch and restores alpha blending.
            Renderer.EndBatch();
            Renderer.spriteBlendState = BlendState.NonPremultiplied;
            Renderer.LowRes();
            if (IsOpen)
            {
                // The title is centred on x = 212 at the top; menus sit below it at its height.
                Renderer.SpriteBatch.Draw(title, new Rectangle(212 - title.Width / 2, 0, title.Width,
                    title.Height), new Rectangle(0, 0, title.Width, title.Height), Color.White);

                foreach (Menu menu in this.menus.Values)
                    if (menu.Visible)
                        menu.Draw();
            }
            else
            {
                // When closed, only the current menu can still draw.
                if (current.Visible)
                    current.Draw();
            }
            Renderer.EndBatch();
            Renderer.spriteBlendState = BlendState.AlphaBlend;
        }

        public void Open(string name)
        {
            open = true;
            // Reopening the current menu only sets the open flag, with no push, reset or sound.
            if (this.current == menus[name])
                return;
            this.stack.Push(menus[name]);
            this.current = stack.Peek();
            this.current.selection = 0;
            this.current.Start();
            Sound.Play("menu select");
        }

        public void Back()
        {
            // At the root the stack is kept and the controller just closes.
            if (this.stack.Count <= 1)
            {
                Close();
                return;
            }
            this.stack.Pop();
            this.current = stack.Peek();
            this.current.Start();
            Sound.Play("menu back");
        }

        /// <summary>
        /// Values are in the form the menu controls use: toggles give 0 for on and 1 for off, and
        /// display scale maps 0.8, 1.0, 1.2 to 0, 1, 2. The appearance options always read 0.
        /// </summary>
        public object Option(string name)
        {
            if (name == "Sound")
                return Settings.sound;
            else if (name == "Music")
                return Settings.musicVolume;
            else if (name == "Display Scale")
                return (Settings.screenScale - .8) * 5;
            else if (name == "Grid")
                return Settings.grid ? 0 : 1;
            else if (name == "Info")
                return Settings.info ? 0 : 1;
            else if (name == "Display")
                return Settings.fullscreen ? 0 : 1;
            else if (name == "Hairdye")
                return 0d;
            else if (name == "Suit")
                return 0d;
            else if (name == "Trim")
                return 0d;
            else if (name == "Gloves")
                return 0d;
            else if (name == "Boots")
                return 0d;

            return null;
        }
        /// <summary>
        /// Values are unboxed by exact type, so Sound, Music and Display Scale need a boxed double
        /// and the toggles a boxed int, or the cast throws. Display Scale inverts the getter: 2
        /// gives 0.8 + 0.4 = 1.2. Names not listed are ignored.
        /// </summary>
        public void Option(string name, object value)
        {
            if (name == "Sound")
                Settings.sound = (double)value;
            if (name == "Music")
                Settings.musicVolume = (double)value;

            if (name == "Grid")
                Settings.grid = ((int)value == 0) ? true : false;
            if (name == "Info")
                Settings.info = ((int)value == 0) ? true : false;
            if (name == "Display")
                Renderer.SetFullscreen(Settings.fullscreen = ((int)value == 0) ? true : false);
            if (name == "Display Scale")
                Settings.screenScale = .8 + (double)value * .2;
        }

        public void Action(string name)
        {
            if (blockEnter)
                return;

            if (name == "back")
            {
                if (BlockBack)
                    return;
                // Settings are saved on every back step.
                Settings.Save();
                Back();
                return;
            }
            // Any accepted command marks the controller open; a name that is also a menu key opens
            // that menu, and all the checks below still run.
            open = true;
            if (Menus.ContainsKey(name))
                Open(name);

            if (name == "start normal")
            {
                Game.hardcore = false;
                Transition.Fade(Core.ToCutscene, null);
                Sound.Play("menu start");
            }
            if (name == "start hardcore")
            {
                Game.hardcore = true;
                Transition.Fade(Core.ToCutscene, null);
                Sound.Play("menu start");
            }
            if (name == "start editor")
            {
                Game.IsFinalLevel = false;
                Core.SetState(Core.State.Editor);
                Core.editor.New();
                Sound.Play("menu select");
            }
            if (name == "load from file")
            {
                Core.editor.LoadDialog();
                Sound.Play("menu select");
            }
            if (name == "superquit")
            {
                Core.Quit();
                Sound.Play("menu quit");
            }

            if (name == "game continue")
            {
                Core.pauseMenu.Close();
                Sound.Play("menu quit");
            }
            if (name == "game skip")
            {
                // Skipping is refused in custom play and on the final level, and otherwise needs
                // the level to be skipped before, won at least once, or skips to remain.
                if (Core.state != Core.State.Custom && !Game.IsFinalLevel &&
                    (Progress.Current.skipped || Progress.Current.wins > 0 || Progress.SkipsRemaining > 0))
                {
                    Game.SkipCurrent();
                    Sound.Play("menu quit");
                }
                else
                    Sound.Play("menu error");
            }
            if (name == "game restart")
            {
                Game.RestartCurrent();
                Sound.Play("menu select");
            }
            if (name == "game quit")
            {
                Game.IsFinalLevel = false;
                Transition.Fade(Core.StartTitle, Core.ToTitle);
                Core.CloseMenus();
                Sound.Play("menu quit");
            }

            if (name == "edit continue")
            {
                Core.editMenu.Close();
                Sound.Play("menu select");
            }
            if (name == "edit test")
            {
                Core.editor.StartTest();
                Sound.Play("menu select");
            }
            if (name == "editor openfromfile")
            {
                Sound.Play("menu select");
                Core.editor.LoadDialog();
            }
            if (name == "edit save")
            {
                Sound.Play("menu select");
                Core.editor.Save();
                Core.editMenu.Close();
            }
            if (name == "edit new")
            {
                Sound.Play("menu select");
                Core.editor.New();
            }
            if (name == "edit quitsave")
            {
                Core.editor.Save();
                Transition.Fade(Core.StartTitle, Core.ToTitle);
                Core.CloseMenus();
            }
            if (name == "edit quit")
            {
                // With unsaved changes the edit menu opens "editor unsaved" instead of leaving.
                if (Core.editor.unsaved)
                    Core.editMenu.Open("editor unsaved");
                else
                {
                    Transition.Fade(Core.StartTitle, Core.ToTitle);
                    Core.CloseMenus();
                }
            }
            if (name == "edit superquit")
            {
                Transition.Fade(Core.StartTitle, Core.ToTitle);
                Core.CloseMenus();
                Sound.Play("menu quit");
            }

            if (name == "test continue")
            {
                Core.testMenu.Close();
                Sound.Play("menu select");
            }
            if (name == "test restart")
            {
                Core.editor.StartTest();
                Core.testMenu.Close();
                Sound.Play("menu select");
            }
            if (name == "test quit")
            {
                Core.testMenu.Close();
                Core.editor.StopTest();
                Sound.Play("menu quit");
            }
        }
    }
}
