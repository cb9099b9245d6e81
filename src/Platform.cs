/*
 * One-way ledge that can't be destroyed, is hidden on the final level, and blocks the player only
 * from above.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace SmashBox
{
	public class Platform : Entity
	{
		public Platform()
		{
			h = 8;
			z = 0.4f;
            cel = 0;

			texture = Data.items;

            animation = "Platform Idle";
		}

		public override bool Destroy()
		{
			return false;
		}

		public override void Draw()
		{
			if (!Game.IsFinalLevel)
				base.Draw();
		}

		public override bool Blocks(MovingEntity other, int x, int y)
		{
			if (!(other is Player))
				return true;
			if (x == 0 && y > 0)
			{
				if ((other is Player && (other as Player).downjump > 0))
					return false;
				// Blocks only when the player's bottom minus yt is at most 4 pixels below the
				// platform's top.
				return (other.y + other.h) - other.yt <= this.y + 4;
			}
			return false;
		}
	}
}
