/*
 * Fake box that blocks everything except the player and can't be destroyed; it shows cel 11 while
 * the player is within 2 pixels of it, and the editor always shows cel 11.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace SmashBox
{
	public class TrickBox : Entity
	{
		bool popped = false;

		public TrickBox()
		{
			cel = 3;
			texture = Data.boxes;
		}

		public override void Update(double delta)
		{
			popped = level.Player.Overlaps(x - 2, y - 2, w + 4, h + 4);
			cel = popped ? 11 : 3;
		}

		public override void DrawEdit()
		{
			Renderer.DrawCel(Data.boxes, (int)x - level.camera, (int)y, 11, z);
		}

		public override int RingCel()
		{
			return 11;
		}

		public override bool Destroy()
		{
			return false;
		}

		public override bool Blocks(MovingEntity other)
		{
			return !(other is Player);
		}
	}
}
