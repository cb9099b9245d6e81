/*
 * A fixed socket that cannot be destroyed, ignores punches and never blocks movers. It counts as
 * powered in any update where a Battery sits within 16 pixels of its position on both axes.
 */
using Microsoft.Xna.Framework;

namespace SmashBox
{
	public class Plug : Entity
	{
		public bool powered;

		public Plug()
		{
			h = 32;
			z = 0.4f;
			cel = 96;
			offset = 0;
			animation = "Plug Idle";
			texture = Data.items;
		}

		public override bool Destroy()
		{
			return false;
		}

		public override void Punched()
		{}

		public override bool Blocks(MovingEntity other)
		{
			return false;
		}

		public override void Update(double d)
		{
			base.Update(d);
			bool previous = powered;
			powered = false;
			int count = 0;
			Entity[] bucket = null;
			level.GetBucket((int)x, ref count, ref bucket);
			for (int i = 0; i < count; i++)
			{
				Entity o = bucket[i];
				if (o is Battery
					&& o.x >= x - 16 && o.x <= x + 16
					&& o.y >= y - 16 && o.y <= y + 16)
					powered = true;
			}
			// Comparing with the previous frame plays a sound only on a change: one for losing
			// power and one for gaining it.
			if (previous && !powered) Sound.Play("energy");
			if (!previous && powered) Sound.Play("elec");
			animation.Loop(powered ? "Plug Powered" : "Plug Idle");
		}
	}
}
