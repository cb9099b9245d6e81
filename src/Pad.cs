/*
 * Wraps the four XNA gamepads as game components and exposes their buttons, sticks and triggers as
 * simple properties. Update reads a pad's state only while it is connected, and otherwise resets
 * it to an empty state. Default picks the first connected pad, and the C-prefixed properties treat
 * a tilted left stick like a d-pad press.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

namespace SmashBox
{
	public class Pad : GameComponent
	{
		/// <summary>
		/// Created when Pad is first used, so each pad takes whatever Core.Instance holds at that
		/// moment.
		/// </summary>
		public static Pad One = new Pad() { index = PlayerIndex.One };
		public static Pad Two = new Pad() { index = PlayerIndex.Two };
		public static Pad Three = new Pad() { index = PlayerIndex.Three };
		public static Pad Four = new Pad() { index = PlayerIndex.Four };
		
		public PlayerIndex index;
		
		/// <summary>
		/// A default GamePadState reports not connected and nothing pressed until Update reads a
		/// connected pad.
		/// </summary>
		GamePadState state = new GamePadState();
		
		protected Pad()
			: base(Core.Instance)
		{
			
		}
	
		public static Pad ByIndex(PlayerIndex index)
		{
			switch (index)
			{
				case PlayerIndex.One: return One;
				case PlayerIndex.Two: return Two;
				case PlayerIndex.Three: return Three;
				case PlayerIndex.Four: return Four;
			}
			// Any value outside the four named indices gives null.
			return null;
		}
		
		public static Pad Default
		{
			// When no pad is connected, One is returned with its empty state, so every input reads
			// as idle.
			get	{ return One.state.IsConnected ? One : Two.state.IsConnected ? Two : Three.state.IsConnected ? Three : Four.state.IsConnected ? Four : One; }
		}
		
		public override void Update(GameTime time)
		{
			// A disconnected pad is reset, so it holds nothing and Default passes it over.
			if (GamePad.GetCapabilities(index).IsConnected)
				state = GamePad.GetState(index);
			else
				state = new GamePadState();
		}
		
		public bool Start	{ get { return state.Buttons.Start == ButtonState.Pressed; } }
		public bool Back	{ get { return state.Buttons.Back == ButtonState.Pressed; } }
		public bool Big		{ get { return state.Buttons.BigButton == ButtonState.Pressed; } }
		public bool A		{ get { return state.Buttons.A == ButtonState.Pressed; } }
		public bool B		{ get { return state.Buttons.B == ButtonState.Pressed; } }
		public bool X		{ get { return state.Buttons.X == ButtonState.Pressed; } }
		public bool Y		{ get { return state.Buttons.Y == ButtonState.Pressed; } }
		public bool LB		{ get { return state.Buttons.LeftShoulder == ButtonState.Pressed; } }
		public bool RB		{ get { return state.Buttons.RightShoulder == ButtonState.Pressed; } }
		public bool LC		{ get { return state.Buttons.LeftStick == ButtonState.Pressed; } }
		public bool RC		{ get { return state.Buttons.RightStick == ButtonState.Pressed; } }
		public bool Left	{ get { return state.DPad.Left == ButtonState.Pressed; } }
		public bool Right	{ get { return state.DPad.Right == ButtonState.Pressed; } }
		public bool Up		{ get { return state.DPad.Up == ButtonState.Pressed; } }
		public bool Down	{ get { return state.DPad.Down == ButtonState.Pressed; } }
		
		/// <summary>
		/// Y is negated so pushing up gives a negative Y, which matches screen coordinates; Cursor
		/// adds LS.Y straight to its y.
		/// </summary>
		public Vector2 LS	{ get { return state.ThumbSticks.Left * (new Vector2(1, -1)); } }
		public Vector2 RS	{ get { return state.ThumbSticks.Right * (new Vector2(1, -1)); } }
		public float LT	{ get { return state.Triggers.Left;} }
		public float RT	{ get { return state.Triggers.Right; } }
		
		/// <summary>
		/// A stick tilt must pass .32 to count, so slight drift is ignored; for example, LS.X at
		/// -0.5 counts as left.
		/// </summary>
		public bool CLeft { get { return Left || LS.X < -.32f; } }
		public bool CRight { get { return Right || LS.X > .32f; } }
		public bool CUp { get { return Up || LS.Y < -.32f; } }
		public bool CDown { get { return Down || LS.Y > .32f; } }
	}
}
