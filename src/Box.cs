/*
 * A plain box that breaks with a sound and 24 pieces of box debris when punched or destroyed.
 */
using Microsoft.Xna.Framework;

namespace SmashBox
{
	public class Box : Entity
	{
		public Box()
		{
			cel = 0;
			texture = Data.boxes;
		}

		public override void Punched()
		{
			Destroy();
		}

		public override bool Destroy()
		{
			Sound.Play("boxbreak");
			kill = true;
			level.Gib(x, y, 24, GibType.Box);
			return true;
		}
	}
}
