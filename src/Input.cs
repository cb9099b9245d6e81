/*
 * Polls keyboard and mouse once per game update into static fields, then lets GameControls and
 * EditControls read the fresh state. Each key keeps a count of consecutive updates held, reset to
 * 0 on release. A count of 1 therefore marks a new press, and KeyPress hears that key's name once.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace SmashBox
{
	public class Input : GameComponent
	{
		static Dictionary<Keys, int> keys = new Dictionary<Keys, int>();
		public static int MouseX, MouseY;
		public static bool MouseLeft, MouseMiddle, MouseRight;
		public static int MouseWheel;
		public static StringDelegate KeyPress;

		public Input()
			: base(Core.Instance)
		{
			Keyboarder.Init();
		}

		public override void Update(GameTime time)
		{
			UpdateKeyboard();
			UpdateMouse();
			GameControls.Update();
			EditControls.Update();
		}

		static void UpdateMouse()
		{
			MouseState mouse = Microsoft.Xna.Framework.Input.Mouse.GetState();
			MouseX = mouse.X;
			MouseY = mouse.Y;
			MouseLeft = mouse.LeftButton == ButtonState.Pressed;
			MouseMiddle = mouse.MiddleButton == ButtonState.Pressed;
			MouseRight = mouse.RightButton == ButtonState.Pressed;
			// ScrollWheelValue is the running total, not the change since the last poll.
			MouseWheel = mouse.ScrollWheelValue;
		}

		static void UpdateKeyboard()
		{
			KeyboardState keyboard = Microsoft.Xna.Framework.Input.Keyboard.GetState();
			keyboard.GetPressedKeys().ToList().ForEach(k => keys[k] = keys.ContainsKey(k) ? keys[k] + 1 : 1);
			// The key list is copied first because setting a dictionary entry while enumerating
			// its Keys would throw.
			keys.Keys.ToList().ForEach(k => { if (keyboard.IsKeyUp(k)) keys[k] = 0; });
			foreach (Keys k in keys.Keys) if (KeyPress != null && keys[k] == 1) KeyPress(k.ToString());
		}

		public static bool KeyPressed(Keys k)
		{
			return KeyTime(k) == 1;
		}

		public static bool KeyDown(Keys k)
		{
			return KeyTime(k) > 0;
		}

		public static int KeyTime(Keys k)
		{
			return keys.ContainsKey(k) ? keys[k] : 0;
		}
	}
}
