/*
 * A pushable box that survives one punch, switching to cel 9 and shedding a few debris pieces, and
 * breaks on the second punch; Update sets the cel again after base.Update so it follows hit.
 */
using Microsoft.Xna.Framework;

namespace SmashBox
{
	public class GreasyBox : MovingEntity, IPushable
	{
		bool hit;

		public GreasyBox()
		{
			cel = 8;
			texture = Data.boxes;
		}

		public override void Update(double d)
		{
			base.Update(d);
			cel = hit ? 9 : 8;
		}

		public override bool Destroy()
		{
			Sound.Play("boxbreak");
			kill = true;
			level.Gib(x, y, 24, GibType.Toughbox);
			return true;
		}

		public override void Punched()
		{
			if (hit)
				Destroy();
			else
			{
				hit = true;
				Sound.Play("boxhit");
				level.Gib(x, y, 8, GibType.Toughbox);
			}
		}
	}
}
