using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace SmashBox
{
    /// <summary>
    /// A collection of stamps.
    /// </summary>
    public class Menu
    {
        /// <summary>
        /// The controller for menu options.
        /// </summary>
        public MenuController controller;

        private bool active;
        /// <summary>
        /// Whether the menu is active; i.e. not disappeared.
        /// </summary>
        public bool Active
        {
            get { return active; }
            set
            {
                // Changing the state restarts the slide transition from zero.
                if (active != value)
                    step = 0;
                active = value;
            }
        }

        /// <summary>
        /// Whether the menu is visible.
        /// </summary>
        public bool Visible
        {
            // Stays visible while sliding out after deactivation.
            get { return active || step < 1; }
        }

        /// <summary>
        /// The list of stamps.
        /// </summary>
        public List<Stamp> stamps = new List<Stamp>();

        /// <summary>
        /// The currently selected index.
        /// </summary>
        public int selection = 0;

        private string levelCategory = "";
        private int levelIndex = -1;

        /// <summary>
        /// The menu's position.
        /// </summary>
        public Vector2 position = Vector2.Zero;
        private Vector2 posOffset = Vector2.Zero;

        /// <summary>
        /// The vertical padding.
        /// </summary>
        public float padding = 4;

        private float window = 100;
        private float offset = 0;

        /// <summary>
        /// The transition step, from 0 to 1.
        /// </summary>
        public double step = 0;

        private bool repeat = true;
        private double repeater = 0;

        private List<Stamp> levelStampQueue = new List<Stamp>();

        /// <summary>
        /// Hides the menu.
        /// </summary>
        public void Hide()
        {
            active = false;
            step = 1;
        }

        /// <summary>
        /// Starts the menu.
        /// </summary>
        public void Start()
        {
            step = 0;
            CheckForLevelStamps();
            float wind = 0;
            int s = 0;
            foreach (Stamp stamp in stamps)
            {
                stamp.enabled = stamp.CheckCondition();
                if (stamp.enabled)
                {
                    stamp.Highlit = s == selection;
                    wind += padding;
                    stamp.SetPosition(new Vector2(0, wind));
                    wind += stamp.Size.Y;
                    s++;
                }
            }
            Active = true;
        }

        /// <summary>
        /// Executes frame logic.
        /// </summary>
        /// <param name="d">The time since the last frame.</param>
        public void Update(double d)
        {
            step = step.To(1, d * 4);
            DequeueLevelStamps();

            // If the selection has been erased!
            if (selection < stamps.Count && !stamps[selection].enabled)
                selection++;
            selection = selection.Clamp(0, stamps.Count - 1);

            int s = 0;
            float wind = 0;
            foreach (Stamp stamp in stamps)
            {
                stamp.menu = this;
                if (stamp.enabled)
                {
                    stamp.Highlit = s == selection;
                    if (stamp.Highlit)
                    {
                        wind += padding;
                        float min = wind - padding;
                        float max = wind + stamp.Size.Y + padding;
                        // Scrolls so the highlit stamp and its padding lie inside the 100 pixel
                        // window.
                        if (min + offset < 0)
                            offset += 0 - (min + offset);
                        if (max + offset > window)
                            offset = window - max;
                    }
                    stamp.MoveTo(new Vector2(0, wind + offset));
                    stamp.Update(d);
                    wind += stamp.Size.Y + padding;
                }
                // s counts every stamp, so Highlit matches the selection index directly.
                s++;
            }
        }

        /// <summary>
        /// Renders the stamps.
        /// </summary>
        public void Draw()
        {
            // Slides in from 636 pixels right when activated and out to 424 pixels left when
            // hidden, eased over step.
            posOffset = ((Active ? new Vector2(636, 0) : Vector2.Zero)
                .EasedEnds(Active ? Vector2.Zero : new Vector2(-424, 0), step));

            // Skips drawing once fully off the 424 pixel wide area.
            if (posOffset.X + 192 < 0 || posOffset.X > 424)
                return;

            foreach (Stamp stamp in stamps)
            {
                if (stamp.enabled)
                {
                    // Position is offset for drawing only and then restored.
                    stamp.position += position + posOffset;
                    if (stamp.position.Y + 80 > 0 && stamp.position.Y <= 240)
                        stamp.Draw();
                    stamp.position -= position + posOffset;
                }
            }
        }

        /// <summary>
        /// Respond to input.
        /// </summary>
        /// <param name="d">The time since the last frame.</param>
        public void Input(double d)
        {
            stamps[selection].Input(GameControls.Left, GameControls.Right, d);
            // A held key first waits 0.5 seconds, then repeats; each repeat takes 0.05 off the
            // count, giving a faster auto-repeat.
            if (!repeat || repeater > 0.5)
            {
                if (repeater > 0)
                    repeater -= 0.05;
                if (GameControls.Up)
                    Sound.Play(MoveSelection(true) ? "menu error" : "menu move");
                else if (GameControls.Down)
                    Sound.Play(MoveSelection(false) ? "menu error" : "menu move");
                else if (GameControls.StartTime == 1 || GameControls.JumpTime == 1)
                    stamps[selection].Action();
                else if (GameControls.BackTime == 1 || GameControls.AttackTime == 1)
                    controller.Action("back");
            }
            else
            {
                repeater += d;
            }
            repeat = true;
            if (!GameControls.Up && !GameControls.Down && !GameControls.Start && !GameControls.Back)
                repeat = false;
        }

        /// <summary>
        /// Moves the selection.
        /// </summary>
        /// <param name="up">Whether it's up.</param>
        /// <returns>Whether it can't.</returns>
        private bool MoveSelection(bool up)
        {
            int old = selection;
            selection += up ? -1 : 1;
            // Skip unselectable!
            while (selection >= 0 && selection < stamps.Count - 1 && !stamps[selection].enabled)
                selection += up ? -1 : 1;
            if (selection < 0 || selection >= stamps.Count || !stamps[selection].enabled)
                selection = old;
            // True means the selection could not move.
            return selection == old;
        }

        /// <summary>
        /// Checks for insertable custom stamps.
        /// </summary>
        private void CheckForLevelStamps()
        {
            for (int i = 0; i < stamps.Count; i++)
            {
                // If this is a level storing stamp, queue up level stamps to be added.
                // Unlike most stamps, this holds the category of level, custom or game.
                if (stamps[i] is CustomLevelStamp && stamps[i].action != "" && levelCategory == "")
                {
                    levelCategory = stamps[i].action;
                    levelIndex = i;
                    if (levelCategory == "custom" || levelCategory == "edit")
                    {
                        CustomLevel.CustomAdded += AddCustomLevelStamp;
                        CustomLevel.CustomDeleted += DelCustomLevelStamp;
                        CustomLevel.CustomRazed += RazeLevels;
                    }
                    break;
                }
            }
            if (levelCategory != "")
                InsertLevelStamps();
        }

        /// <summary>
        /// Updates the stamp stacker!
        /// </summary>
        private void DequeueLevelStamps()
        {
            int index = levelIndex;
            foreach(Stamp stamp in levelStampQueue)
            {
                stamps.Insert(index, stamp);
                // New stamps are placed just below the previous one so they slide in from there.
                if (levelIndex > 0)
                {
                    Stamp prev = stamps[index - 1];
                    stamp.position.Y = prev.position.Y + prev.Size.Y + padding;
                }
                index++;
            }
            levelStampQueue.Clear();
        }

        /// <summary>
        /// Refreshes the stamps, as well as the player's selection.
        /// </summary>
        private void InsertLevelStamps()
        {
            // Raze.
            stamps.RemoveAll(s => s is CustomLevelStamp);
            stamps.RemoveAll(s => s is GameLevelStamp);

            // Game levels.
            if (levelCategory == "game")
            {
                for (int i = 0; i < Progress.all.Count; i++)
                {
                    levelStampQueue.Add(new GameLevelStamp() { index = i, progress = Progress.all[i] }); // Game levels, insert them all on.
                }
                DequeueLevelStamps();
                // Selects the last played level, whose index is lastPlayed - 1, or otherwise the
                // stamp before the last.
                selection = Game.lastPlayed > 0 ? Game.lastPlayed - 1 : stamps.Count - 2;
            }
            // Custom levels.
            else
            {
                var filepaths = CustomLevel.filepaths;
                for (int i = 0; i < filepaths.Count; i++)
                {
                    levelStampQueue.Add(new CustomLevelStamp()
                    {
                        name = CustomLevel.FriendlyName(filepaths[i]),
                        category = levelCategory,
                    });
                }
            }
        }

        /// <summary>
        /// Add New
        /// </summary>
        /// <param name="path">The added level.</param>
        private void AddCustomLevelStamp(string path)
        {
            foreach (Stamp stamp in stamps)
            {
                string name = CustomLevel.FriendlyName(path);
                // A level already listed has its cached data cleared so it reloads, and no
                // duplicate is added.
                if (stamp is CustomLevelStamp && (stamp as CustomLevelStamp).name == name)
                {
                    (stamp as CustomLevelStamp).data = null;
                    return;
                }
            }
            // Queued rather than inserted because this may run while the stamp list is being
            // iterated.
            levelStampQueue.Add(new CustomLevelStamp()
            {
                name = CustomLevel.FriendlyName(path),
                category = levelCategory,
            });
        }

        /// <summary>
        /// Remove!
        /// </summary>
        /// <param name="path">The deleted level.</param>
        private void DelCustomLevelStamp(string path)
        {
            for (int i = 0; i < stamps.Count; i++)
            {
                Stamp stamp = stamps[i];
                if (stamp is CustomLevelStamp && (stamp as CustomLevelStamp).name == CustomLevel.FriendlyName(path))
                {
                    stamps.RemoveAt(i);
                    // Input reads the selection before Update, so it is kept on the list here.
                    selection = selection.Clamp(0, stamps.Count - 1);
                    return;
                }
            }
        }

        /// <summary>
        /// Removes all the custom stamps. Needed for going in the editor.
        /// </summary>
        private void RazeLevels()
        {
            stamps.RemoveAll(s => s is CustomLevelStamp);
            selection = selection.Clamp(0, stamps.Count - 1);
        }
    }
}
