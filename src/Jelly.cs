/*
 * A jelly that bursts into eight pieces when nothing lies under it. It launches the player when
 * their feet touch it and no entity other than a Jelly or Spring is also under them. The launch is
 * stronger while jump is held, and the bounce animation returns to the idle loop when it finishes.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SmashBox
{
	public class Jelly : Entity
	{
		public Jelly()
		{
			h = 16;
			z = 0.4f;
			cel = 10;
			offset = 16;
			texture = Data.items;
			animation = "Jelly Idle";
		}

		public override bool Destroy()
		{
			for (int i = 0; i < 8; i++)
				level.Add(new Gib(GibType.Jelly)
				{
					x = x + 8 + Core.random.Next(16),
					y = y + 4 + Core.random.Next(8)
				});
			return base.Destroy();
		}

		public override void Update(double d)
		{
			base.Update(d);
			int count = 0;
			Entity[] bucket = null;
			level.GetBucket((int)x, ref count, ref bucket);
			bool supported = false;
			for (int i = 0; i < count; i++)
				if (bucket[i].Overlaps(x, y + h, w, 1))
					supported = true;
			// Support is any entity in the 1-pixel strip under its bottom edge; without support,
			// and while its bottom is above y 224, it bursts.
			if (!supported && y + h < 224)
				Destroy();

			if (Overlaps(level.Player.x, level.Player.y + level.Player.h, level.Player.w, 2))
			{
				bool blocked = false;
				for (int i = 0; i < count; i++)
				{
					Entity o = bucket[i];
					if (o is Jelly || o is Spring) continue;
					if (o.Overlaps(level.Player.x, level.Player.y + level.Player.h, level.Player.w, 2))
					{
						blocked = true;
						break;
					}
				}
				if (!blocked)
				{
					level.Player.sprung = true;
					level.Player.yv = GameControls.Jump ? -640 : -360;
					if (GameControls.Jump)
						Sound.Play("large bounce");
					else Sound.Play("small bounce");
					animation.Start("Jelly Bounce", 24);
				}
			}
			if (animation.finished)
			{
				animation.Loop("Jelly Idle", 15);
			}
		}
	}
}
