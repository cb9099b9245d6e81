/*
 * Pressure switch that falls apart when nothing holds it up and, once a pushable entity lands on
 * it, fires its level trigger a single time, plays a sound and plays its press animation.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace SmashBox
{
	public class Button : Entity
	{
		public bool pressed = false;
		public Button()
		{
			h = 8;
			z = 0.4f;
            cel = 24;
            offset = 24;

            animation = "Button Idle";

			texture = Data.items;
		}

		public override void Update(double d)
		{
			base.Update(d);

            int count = 0;
            Entity[] bucket = null;
            level.GetBucket((int)x, ref count, ref bucket);

			// It counts as supported if any nearby entity overlaps the one-pixel strip just below
			// its bottom edge; an unsupported button whose bottom is above y 224 is destroyed.
			bool isStanding = false;
			for (int i = 0; i < count; i++)
				if(bucket[i].Overlaps(x, y + h, w, 1))
				{
					isStanding = true;
					break;
				}

			if (!isStanding && y + h < 224)
			{
				kill = true;
				level.Gib(x, y, 24, GibType.Metal);
			}

			if (pressed == false)
			{
				bool activated = false;

				// Only pushables not moving upward (yv >= 0) inside the 32 by 8 area above the
				// button count.
				for (int i = 0; i < count; i++)
					if (bucket[i] != this && bucket[i] is IPushable && (bucket[i] as MovingEntity).yv >= 0 && bucket[i].Overlaps(x, y-8, 32, 8))
						activated = true;

				if (activated)
				{
					pressed = true;

					level.Trigger(trigger);
					Sound.Play("switch");

					animation.Play("Button Press");
				}
			}
		}
	}
}
