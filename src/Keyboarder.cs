/*
 * Turns key presses into text for whatever text box has set the AddKey callback, and declares the
 * delegate types used for such callbacks. Init must run first: it hooks KeyPress onto the
 * Input.KeyPress event. From then on, each press is mapped from its key name to a character or a
 * command word and handed to AddKey.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace SmashBox
{
    /// <summary>
    /// For auto-parsing keyboard input into text boxes in the game.
    /// </summary>

    public static class Keyboarder
    {
        /// <summary>
        /// Callbacks that receive typed characters.
        /// </summary>

        public static StringDelegate AddKey, Back, Delete;

        /// <summary>
        /// Initializes the keyboarder to use events.
        /// </summary>

        public static void Init()
        {
            // Each call adds the handler again, so calling Init twice would deliver every press
            // twice.
            Input.KeyPress += KeyPress;
        }

        /// <summary>
        /// Updates the keyboarder.
        /// </summary>

        public static void Update()
        {

        }

        // Private methods.

        private static void KeyPress(string k)
        {
            // While no receiver is set, key presses are simply dropped.
            if (AddKey != null)
            {
                // Shift is read at the moment of the press, so either shift key held down changes
                // the result.
                bool shift = Input.KeyDown(Keys.LeftShift) || Input.KeyDown(Keys.RightShift);

                // Single-character key names are letters, lowercased unless shift is held; for
                // example "A" becomes "a". Names that match no branch below, such as Tab, send
                // nothing.
                if (k.Length == 1)
                {
                    AddKey(shift ? k : k.ToLower());
                }
                else if (k == "Back")
                {
                    // Backspace and Enter are sent as the words "back" and "enter", so the
                    // receiver must tell these words apart from typed text.
                    AddKey("back");
                }
                else if (k == "Enter")
                {
                    AddKey("enter");
                }
                else if (k == "Space")
                {
                    AddKey(" ");
                }

                // Special characters

                else if (k == "D1")
                {
                    // Number-row keys are named D0 to D9; with shift, each gives the symbol above
                    // that digit on a US keyboard.
                    AddKey(!shift ? "1" : "!");
                }
                else if (k == "D2")
                {
                    AddKey(!shift ? "2" : "@");
                }
                else if (k == "D3")
                {
                    AddKey(!shift ? "3" : "#");
                }
                else if (k == "D4")
                {
                    AddKey(!shift ? "4" : "$");
                }
                else if (k == "D5")
                {
                    AddKey(!shift ? "5" : "%");
                }
                else if (k == "D6")
                {
                    AddKey(!shift ? "6" : "^");
                }
                else if (k == "D7")
                {
                    AddKey(!shift ? "7" : "&");
                }
                else if (k == "D8")
                {
                    AddKey(!shift ? "8" : "*");
                }
                else if (k == "D9")
                {
                    AddKey(!shift ? "9" : "(");
                }
                else if (k == "D0")
                {
                    AddKey(!shift ? "0" : ")");
                }
            }
        }
    }

    // Delegates

    public delegate void StringDelegate(string s);

    public delegate void BoolDelegate(bool b);

    public delegate void StringListDelegate(List<string> list);

    public delegate void VoidDelegate();
}
