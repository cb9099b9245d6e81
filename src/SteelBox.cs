/*
 * An indestructible box: punches only clang, and Destroy refuses by returning false.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace SmashBox
{
	public class SteelBox : Entity
	{
		public SteelBox()
		{
			cel = 3;
			texture = Data.boxes;
		}

		public override void Punched()
		{
			Sound.Play("metal clang");
		}

		public override bool Destroy()
		{
			return false;
		}
	}
}
