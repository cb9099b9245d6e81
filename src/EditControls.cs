/*
 * Gathers editor input and provides the text field used to edit a level's name and author.
 * EditControls.Update turns keys, mouse buttons and pad buttons into hold counters that are 0 when
 * released and count up each update while held, plus an analog Scroll value. TextInputStamp
 * chooses its target field by comparing its description to "level name" or "level author". It
 * takes keystrokes from the Keyboarder.AddKey event only while highlighted, or whole strings from
 * the Guide keyboard callback, and writes them straight into Core.editor.level with a 24-character
 * cap.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
namespace SmashBox
{
    public class EditControls
    {
        public static int Paint, Pick, Erase, Fine, LeftRing, RightRing;
        public static double Scroll;
        public static int PlacePlayer, PlaceEnd;
        public static int TriggerLess, TriggerMore;
        public static int GroundUp, GroundDown;
        public static int Start, Back;
        private static int wheel;
        public static void Update()
        {
            Paint = Input.MouseLeft || Pad.Default.A ? Paint + 1 : 0;
            Erase = Input.MouseRight || Pad.Default.B ? Erase + 1 : 0;
            Fine = Input.KeyDown(Keys.LeftShift) || Input.KeyDown(Keys.RightShift) || Pad.Default.X ? Fine + 1 : 0;
            Pick = Input.MouseMiddle || Pad.Default.Y ? Pick + 1 : 0;
            LeftRing = Pad.Default.LB || Input.KeyDown(Keys.LeftControl) || Input.KeyDown(Keys.RightControl) ? LeftRing + 1 : 0;
            RightRing = Pad.Default.RB || Input.KeyDown(Keys.LeftAlt) || Input.KeyDown(Keys.RightAlt) ? RightRing + 1 : 0;
            PlacePlayer = Input.KeyDown(Keys.Insert) || Input.KeyDown(Keys.S) || Pad.Default.LC ? PlacePlayer + 1 : 0;
            PlaceEnd = Input.KeyDown(Keys.End) || Input.KeyDown(Keys.E) || Pad.Default.RC ? PlaceEnd + 1 : 0;
            // Keyboard arrows override the pad: Left gives -1 and Right gives 1, otherwise the
            // value is the right trigger minus the left trigger.
            Scroll = Input.KeyDown(Keys.Left) ? -1 : Input.KeyDown(Keys.Right) ? 1 : -Pad.Default.LT + Pad.Default.RT;
            // Wheel direction comes from comparing against the previous update's reading. The
            // stored reading is refreshed last, so each comparison covers exactly one update.
            TriggerLess = Input.MouseWheel < wheel || Pad.Default.Left || Pad.Default.Down ? TriggerLess + 1 : 0;
            TriggerMore = Input.MouseWheel > wheel || Pad.Default.Right || Pad.Default.Up ? TriggerMore + 1 : 0;
            GroundUp = Input.KeyDown(Keys.Up) || Pad.Default.Up ? GroundUp + 1 : 0;
            GroundDown = Input.KeyDown(Keys.Down) || Pad.Default.Down ? GroundDown + 1 : 0;
            Start = Input.KeyDown(Keys.Enter) || Pad.Default.Start ? Start + 1 : 0;
            Back = Input.KeyDown(Keys.Back) || Input.KeyDown(Keys.Escape) || Pad.Default.Back ? Back + 1 : 0;
            wheel = Input.MouseWheel;
        }
    }
    /// <summary>
    /// Menu stamp whose text mirrors the level's name or author field.
    /// </summary>
    public class TextInputStamp : TextStamp
    {
        public List<string> options = new List<string>();
        public TextInputStamp()
        {
            normalSize = new Vector2(DefaultWidth, 16);
            expandedSize = new Vector2(DefaultWidth, 32);
            // Every instance subscribes, so each typed key reaches every text field, and AddKey
            // then ignores it unless that field is highlighted.
            Keyboarder.AddKey += AddKey;
        }
        public override void Update(double d)
        {
            // The text is reloaded from the level on every update, so edits made in AddKey appear
            // at once. An underscore cursor is appended only while the text is under 24
            // characters.
            if (description == "level name") typer.text = Core.editor.level.name;
            if (description == "level author") typer.text = Core.editor.level.author;
            if (typer.text.Length < 24)
            {
                typer.text += "_";
            }
            base.Update(d);
        }
        public override void Draw()
        {
            Renderer.ColorBox((int)position.X, (int)position.Y, (int)boxSize.X, (int)boxSize.Y, new Color(0f, 0f, 0f, (float)alpha), 0.8f);
            Renderer.EndBatch();
            Data.fontSmall.Draw(name, (int)position.X - 2, (int)position.Y + 4, Font.headcolor);
            // The current text is drawn only while the field is highlighted, under its name.
            if (Highlit) Data.fontSmall.Draw(typer, (int)position.X - 2, (int)position.Y + 16, Font.textcolor);
            Renderer.EndBatch();
        }
        protected override void Selected()
        {
            if (description == "level name") typer.Start(Core.editor.level.name);
            if (description == "level author") typer.Start(Core.editor.level.author);
        }
        /// <summary>
        /// "back" removes the last character and does nothing on empty text. "enter" moves the menu
        /// to the next item, and any single-character key is appended. Other multi-character key
        /// names fall through unused. For a description that matches neither field, t stays empty
        /// and is never stored.
        /// </summary>
        private void AddKey(string k)
        {
            if (Highlit)
            {
                string t = "";
                if (description == "level name") t = Core.editor.level.name;
                if (description == "level author") t = Core.editor.level.author;
                if (k == "back" && t.Length > 0)
                {
                    t = t.Substring(0, t.Length - 1);
                }
                else if (k == "enter")
                {
                    menu.selection++;
                    menu.controller.blockEnter = true;
                }
                else if (k.Length == 1) t += k;
                // The result is cut to 24 characters, so a key typed at the limit has no effect.
                if (t.Length > 24) t = t.Substring(0, 24);
                if (description == "level name") Core.editor.level.name = t;
                if (description == "level author") Core.editor.level.author = t;
            }
        }
        public override void Action()
        {
        }
        public void DoneText(IAsyncResult result)
        {
            string text = Guide.EndShowKeyboardInput(result);
            // A cancelled keyboard gives no text and leaves the field as it was.
            if (text == null)
                return;
            // Names and authors are cut to 24 characters, as typed ones are.
            if (text.Length > 24) text = text.Substring(0, 24);
            // The assignment stores the text in the level and also restarts the typer with that
            // same string.
            if (description == "level name") typer.Start(Core.editor.level.name = text);
            if (description == "level author") typer.Start(Core.editor.level.author = text);
        }
    }
}
