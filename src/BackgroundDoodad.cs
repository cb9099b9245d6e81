/*
 * Animates a background sprite set up from an Atom's fields. It can drift at a fixed speed within
 * a bounds rectangle, either wrapping to the far edge or reversing when it leaves. Update advances
 * the animation and position by the elapsed time. Draw offsets the sprite by the caller's origin
 * and cuts its current frame from a sheet eight frames wide.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SmashBox
{
	public class BackgroundDoodad
	{
		ManagedTexture texture;
		Animation animation;
		public int piece;
		double x, y;
		int w, h;
		Rectangle bounds;
		double xv, yv;
		int chance = 100;
		bool wrap;
		bool flipx, flipy;

		public BackgroundDoodad(Atom atom)
		{
			piece = atom["piece"];
			x = atom["x"];
			y = atom["y"];
			texture = (string)atom["texture"];
			w = atom["width"];
			h = atom["height"];
			animation = new Animation((string)atom["idle"]);
			wrap = atom.Has("wrap");
			chance = atom.Has("chance") ? atom["chance"] : 100;
			if (atom.Has("speed"))
			{
				Atom speed = atom["speed"];
				xv = speed[0];
				yv = speed[1];
			}
			if (atom.Has("bounds"))
			{
				Atom bounds = atom["bounds"];
				this.bounds = new Rectangle(bounds[0], bounds[1], bounds[2], bounds[3]);
				// A moving doodad starts at a random spot with its whole width inside the bounds.
				if (xv != 0) x = this.bounds.X + Core.random.Next(this.bounds.Width - w);
				if (yv != 0) y = this.bounds.Y + Core.random.Next(this.bounds.Height - h);
			}
		}

		public void Update(double d)
		{
			animation.Update(d);
			if (xv != 0)
			{
				x += flipx ? xv * -1 * d : xv * d;
				if (x < bounds.X)
				{
					// Wrapping shifts by the bounds size less the sprite's: with X 0, width 100
					// and w 20, an x of -3 becomes 77.
					if (wrap) x += (bounds.Width - w);
					else flipx = !flipx;
				}
				else if (x + w > bounds.X + bounds.Width)
				{
					if (wrap) x -= (bounds.Width - w);
					else flipx = !flipx;
				}
			}
			if (yv != 0)
			{
				y += flipy ? yv * -1 * d : yv * d;
				if (y < bounds.Y)
				{
					if (wrap) y += (bounds.Height - h);
					else flipy = !flipy;
				}
				else if (y + h > bounds.Y + bounds.Height)
				{
					if (wrap) y -= (bounds.Height - h);
					else flipy = !flipy;
				}
			}
		}

		public void Draw(int x, int y)
		{
			Renderer.SpriteBatch.Draw(texture, new Rectangle(x + (int)this.x, y + (int)this.y, w, h), new Rectangle((animation.cel % 8) * w, (animation.cel / 8) * h, w, h), Color.White);
		}
	}
}
