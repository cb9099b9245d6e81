/*
 * A pushable box that blows up at once when punched. When Exploded is called or its trigger number
 * fires, it lights a short fuse instead and explodes when that runs out; the next Update then
 * marks it killed. Between times its idle animation replays after random pauses.
 */
using Microsoft.Xna.Framework;

namespace SmashBox
{
	public class BoomBox : MovingEntity, IPushable
	{
		double fuse;
		bool exploded;
		double stagger;

		public BoomBox()
		{
			cel = 6;
			texture = Data.boxes;
			animation = "BoomBox Idle";
			animation.looping = false;
			// A non-looping idle at this rate finishes almost at once, so the first replay waits
			// on stagger.
			animation.fps = 9001;
			stagger = Core.random.NextDouble() * 16;
		}

		public override void Update(double delta)
		{
			base.Update(delta);
			if (fuse < 0) kill = true;
			if (animation.finished && stagger <= 0) 
			{
				animation.Start("BoomBox Idle");
				animation.fps = 15;
				stagger = Core.random.NextDouble() * 16;
			}
			stagger -= delta;
			if (fuse > 0)
			{
				// While the fuse burns, its fall speed is capped at 128.
				if (yv > 128) yv = 128;
				animation.Play("BoomBox Fuse");
				fuse -= delta;
				if (fuse <= 0)
					Explode();
			}
		}

		public override void Punched()
		{
			Explode();
		}

		void Explode()
		{
			// Spent: its own blast does not light it again, and the negative fuse removes it.
			exploded = true;
			fuse = -1;
			Sound.Play("tnt");
			Sound.Play("boxbreak");
			level.Explode(x, y, false);
			level.Gib(x, y, 24, GibType.Boombox);
		}

		public override void DrawDebug()
		{
			base.DrawDebug();
			if (fuse > 0)
			{
				Renderer.ColorBox((int)x - level.camera - 32, (int)y, 96, 32, Color.Yellow, 1f);
				Renderer.ColorBox((int)x - level.camera, (int)y - 32, 32, 96, Color.Yellow, 1f);
			}
		}

		public override void Exploded()
		{
			if (exploded) return;
			exploded = true;
			if (fuse <= 0)
				fuse = 0.12;
		}

		public override void Trigger(int number)
		{
			if (trigger == number)
				Exploded();
		}
	}
}
