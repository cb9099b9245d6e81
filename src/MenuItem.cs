/*
 * Menu entries: Stamp eases its position toward a target, tracks highlight and a visibility
 * condition, and hands its action string to the menu's controller. TextStamp adds a fading
 * background box and a description typed out while highlighted. OptionStamp shows a row of choices
 * whose index is kept in the controller under the item's name. menu must be set before Action, or
 * an OptionStamp's Update or Input, runs, since those reach menu.controller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;

namespace SmashBox
{
    public class Stamp
    {
        public const float DefaultWidth = 176;
        
        public string action = "";
        public string condition = "";
        public bool selectable = true;
        public bool enabled = true;
        public Menu menu;

        public Vector2 position = Vector2.Zero;
        protected Vector2 normalSize = Vector2.One * 8;
        protected Vector2 expandedSize = Vector2.One * 16;

        protected double step = 0;

        private bool highlit = false;
        /// <summary>
        /// A highlighted item reports the larger size; TextStamp makes that 176 by 32 against 176
        /// by 16.
        /// </summary>
        public Vector2 Size { get { return highlit ? expandedSize : normalSize; } }

        public bool Highlit
        {
            get { return highlit;}
            set
            {
                // Selected runs only on the change from not highlit to highlit, so setting true
                // again does not restart it.
                if (value && !highlit)
                    Selected();
                highlit = value;
            }
        }
        public bool CheckCondition()
        {
            // An empty or unrecognised condition passes; "played" passes only when at least one
            // Progress entry has time above 0.
            if (condition == "")
                return true;
            if (condition == "played")
            {
                return Progress.all.Count(l => l.time > 0) > 0;
            }

            return true;
        }

        protected Vector2 initial = Vector2.Zero;
        protected Vector2 target = Vector2.Zero;

        public void SetPosition(Vector2 pos)
        {
            initial = target = position = pos;
        }

        public void MoveTo(Vector2 pos)
        {
            // The early return keeps a move already under way from restarting when the same target
            // is given again.
            if (target == pos)
                return;
            initial = position;
            target = pos;
            step = 0;
        }

        public virtual void Action()
        {
            menu.controller.Action(action);
        }

        public virtual void Input(bool left, bool right, double d)
        {

        }

        public virtual void Update(double d)
        {
            // step climbs toward 1 by d * 4.8 per update, and position is eased from initial to
            // target by that fraction.
            step = step.To(1, d * 4.8);
            position = initial.EasedOut(target, step);
        }

        public virtual void Draw()
        {

        }

        protected virtual void Selected()
        {

        }

        protected virtual void Unselected()
        {

        }
    }

    public class TextStamp : Stamp
    {
        protected double fadeStep = 0;

        public string name = "";
        public string description = "";

        protected Typer typer = new Typer();
        protected double alpha = 0.5;
        protected Vector2 boxSize = Vector2.Zero;

        public TextStamp()
        {
            normalSize = new Vector2(DefaultWidth, 16);
            expandedSize = new Vector2(DefaultWidth, 32);
        }

        public override void Update(double d)
        {
            // fadeStep moves toward 1 while highlit and toward 0 otherwise, at d * 3; it drives
            // the box alpha (up to 0.8) and the box width, which grows from 0 to 176.
            fadeStep = fadeStep.To(Highlit ? 1 : 0, d * 3);
            alpha = 0.8.EasedOut(fadeStep);

            boxSize = new Vector2(DefaultWidth.EasedOut(fadeStep), Size.Y);

            if(action == "game skip")
            {
                bool skipped = Progress.Current.skipped;
                bool won = Progress.Current.wins > 0;
                int skipLeft = Progress.SkipsRemaining;

                if (Core.state == Core.State.Custom)
                {
                    name = "Bypass";
                    description = "can't skip custom levels";
                }
                else
                {
                    name = ((skipped || won) ? "Bypass" : "Bypass (" + skipLeft + " remaining)");
                    // Won shows "it's been done anyway"; otherwise skipped or any skips left shows
                    // "beat it later", else "collect more ooze". With none won or skipped and 2
                    // skips left: "Bypass (2 remaining)" and "beat it later".
                    description = won ? "it's been done anyway" : skipped ? "beat it later" : skipLeft > 0 ? "beat it later" : "collect more ooze";
                }
            }

            typer.Update(d);
            base.Update(d);
        }

        public override void Draw()
        {
            Renderer.ColorBox((int)position.X, (int)position.Y, (int)boxSize.X, (int)boxSize.Y, new Color(0, 0, 0, (float)alpha), 0.8f);
            Renderer.EndBatch();
            Data.fontSmall.Draw(name, (int)position.X - 2, (int)position.Y + 4, Font.headcolor);
            if (Highlit)
                Data.fontSmall.Draw(typer, (int)position.X - 2, (int)position.Y + 16, Font.textcolor);
            Renderer.EndBatch();
        }

        protected override void Selected()
        {
            // The description is typed out again each time the item becomes highlighted.
            typer.Start(description);
        }
    }

    public class OptionStamp : TextStamp
    {
        public List<String> options = new List<string>();

        double optionStep = 0;

        int selection = 0;
        int prevSelection = 0;
        bool repeat = false;

        public OptionStamp()
        {
            normalSize = new Vector2(DefaultWidth, 16);
            expandedSize = new Vector2(DefaultWidth, 32);
        }

        public override void Update(double d)
        {
            // The controller holds the stored value; selection is read back from it on each
            // update.
            selection = (int)menu.controller.Option(name);
            
            base.Update(d);
        }

        public override void Draw()
        {
            description = "";
            base.Draw();
            if (Highlit)
            {
                List<int> widths = options.Select(o => Data.fontSmall.WidthOf(o)).ToList();
                int xOffset = 0;

                // Options run left to right with 16 pixels between them; the chosen one is white,
                // the rest 40 percent white.
                for (int i = 0; i < widths.Count; i++)
                {
                    Data.fontSmall.Draw(options[i], (int)position.X + xOffset, (int)position.Y + 16, selection == i ? Color.White : new Color(1f, 1f, 1f, 0.4f));
                    xOffset += widths[i] + 16;
                }
            }
            Renderer.EndBatch();
        }

        public override void Input(bool left, bool right, double d)
        {
            // repeat latches after one step, so a held key moves the choice only once; releasing
            // both keys unlatches it.
            if (left == false && right == false)
                repeat = false;

            if (!repeat)
            {
                if (left || right)
                {
                    if (left)
                        selection--;
                    else if (right)
                        selection++;
                    repeat = true;

                    // The clamped value is written back under the item's name; at 0, pressing left
                    // stores 0 again.
                    menu.controller.Option(name, selection.Clamp(0, options.Count - 1));
                }
            }

            selection = selection.Clamp(0, options.Count - 1);
        }

        protected override void Selected()
        {
        }
    }
}
