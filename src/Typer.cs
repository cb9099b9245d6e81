/*
 * Reveals text one character per time interval of elapsed Update time, pausing a further newline
 * interval when the next position is a line break. Converting to a string gives the revealed
 * prefix, clamped to the text.
 */
using Microsoft.Xna.Framework;

namespace SmashBox
{
	public class Typer
	{
		public string text = "";
		public double time = 1d / 60;
		public double newline = 0.4;
		double timer;
		public int length;
		public bool finished;

		public static implicit operator string(Typer t)
		{
			return t.text.Substring(0, t.length.Clamp(0, t.text.Length));
		}

		public void Start(string text)
		{
			this.text = text;
			timer = 0;
			length = 0;
			finished = false;
		}

		public void Start()
		{
			timer = 0;
			length = 0;
			finished = false;
		}

		public void Update(double d)
		{
			timer += d;
			while (timer >= time)
			{
				timer -= time;
				length++;
				if (length < text.Length && text[length] == '\n')
				{
					// The timer goes negative, so with the defaults a line break waits 24 extra
					// steps.
					timer -= newline;
				}
				if (length >= text.Length)
					finished = true;
			}
		}

		public void Draw(Font font, Rectangle bounds, Color color)
		{
			if (length > 0)
				Data.fontSmall.Draw(text, bounds, color, length);
		}
	}
}
