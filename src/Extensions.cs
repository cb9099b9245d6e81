/*
 * Adds numeric helpers for movement and tweening: clamping, stepping a value toward a target
 * without passing it, and cubic easing curves, plus premultiplying a texture's colours by their
 * alpha. Every easing form first makes its percent absolute and clamps it to 0–1. The from/to
 * forms add the eased share of the distance to the start. Float and Vector2 forms compute in
 * double, per component, and cast back.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Graphics.PackedVector;

namespace SmashBox
{
	public static class Extensions
	{
		/// <summary>
		/// Accepts the bounds in either order.
		/// </summary>
		public static int Clamp(this int v, int a, int b)
		{
			int p = Math.Min(a, b), q = Math.Max(a, b);
			return v < p ? p : v > q ? q : v;
		}

		public static double Clamp(this double v, double a, double b)
		{
			double p = Math.Min(a, b), q = Math.Max(a, b);
			return v < p ? p : v > q ? q : v;
		}

		/// <summary>
		/// Here amount carries the direction: 5.To(10, 3) is 8 and 9.To(10, 3) is 10, but moving
		/// down needs a negative amount, as in 5.To(2, -2) giving 3.
		/// </summary>
		public static int To(this int v, int target, int amount)
		{
			int r = v + amount;
			return target > v ? r > target ? target : r : target < v ? r < target ? target : r : v;
		}

		/// <summary>
		/// The sign comes from the target, so amount is a size: 5.To(2, 2) gives 3, and 4.To(2, 3)
		/// stops at 2.
		/// </summary>
		public static float To(this float v, float target, float amount)
		{
			float r = v + (target > v ? amount : -amount);
			return target > v ? r > target ? target : r : r < target ? target : r;
		}

		public static double To(this double v, double target, double amount)
		{
			double r = v + (target > v ? amount : -amount);
			return target > v ? r > target ? target : r : r < target ? target : r;
		}

		/// <summary>
		/// Each axis steps by the full amount on its own, so the path is not a straight line toward
		/// target.
		/// </summary>
		public static Vector2 To(this Vector2 v, Vector2 target, double amount)
		{
			return new Vector2(To(v.X, target.X, (float)amount), To(v.Y, target.Y, (float)amount));
		}

		/// <summary>
		/// -0.3 gives 0.3 and 1.5 gives 1.
		/// </summary>
		public static double Percent(this double v)
		{
			return Clamp(Math.Abs(v), 0, 1);
		}

		public static double PercentRemains(this double d)
		{
			return 1 - Percent(d);
		}

		public static double EasedIn(this double range, double percent)
		{
			return range * Math.Pow(Percent(percent), 3);
		}

		/// <summary>
		/// At percent 0.5, EasedIn of 10 is 1.25 and EasedOut is 8.75: a slow start versus a slow
		/// finish.
		/// </summary>
		public static double EasedOut(this double range, double percent)
		{
			return range * (Math.Pow(Percent(percent) - 1, 3) + 1);
		}

		/// <summary>
		/// Cubic on both halves: a quarter of the way gives 0.0625 of the range, and halfway gives
		/// 0.5.
		/// </summary>
		public static double EasedEnds(this double range, double percent)
		{
			double p = Percent(percent);
			return p * 2 < 1 ? range * 0.5 * Math.Pow(p * 2, 3) : range * 0.5 * (Math.Pow((p * 2) - 2, 3) + 2);
		}

		public static double EasedLinear(this double range, double percent)
		{
			return range * Percent(percent);
		}

		public static double EasedIn(this double from, double to, double percent)
		{
			return from + EasedIn(to - from, percent);
		}

		public static double EasedOut(this double from, double to, double percent)
		{
			return from + EasedOut(to - from, percent);
		}

		public static double EasedEnds(this double from, double to, double percent)
		{
			return from + EasedEnds(to - from, percent);
		}

		public static double EasedLinear(this double from, double to, double percent)
		{
			return from + EasedLinear(to - from, percent);
		}

		public static float EasedIn(this float range, double percent)
		{
			return (float)(range * Math.Pow(Percent(percent), 3));
		}

		public static float EasedOut(this float range, double percent)
		{
			return (float)(range * (Math.Pow(Percent(percent) - 1, 3) + 1));
		}

		public static float EasedEnds(this float range, double percent)
		{
			double p = Percent(percent);
			return p * 2 < 1 ? (float)(range * 0.5f * Math.Pow(p * 2, 3)) : (float)(range * 0.5f * (Math.Pow((p * 2) - 2, 3) + 2));
		}

		public static float EasedLinear(this float range, double percent)
		{
			return (float)(range * Percent(percent));
		}

		public static float EasedIn(this float from, double to, double percent)
		{
			return (float)EasedIn((double)from, to, percent);
		}

		public static float EasedOut(this float from, double to, double percent)
		{
			return (float)EasedOut((double)from, to, percent);
		}

		public static float EasedEnds(this float from, double to, double percent)
		{
			return (float)EasedEnds((double)from, to, percent);
		}

		public static float EasedLinear(this float from, double to, double percent)
		{
			return (float)EasedLinear((double)from, to, percent);
		}

		public static Vector2 EasedIn(this Vector2 from, Vector2 to, double percent)
		{
			return new Vector2(from.X.EasedIn(to.X, percent), from.Y.EasedIn(to.Y, percent));
		}

		public static Vector2 EasedOut(this Vector2 from, Vector2 to, double percent)
		{
			return new Vector2(from.X.EasedOut(to.X, percent), from.Y.EasedOut(to.Y, percent));
		}

		public static Vector2 EasedEnds(this Vector2 from, Vector2 to, double percent)
		{
			return new Vector2(from.X.EasedEnds(to.X, percent), from.Y.EasedEnds(to.Y, percent));
		}

		public static Vector2 EasedLinear(this Vector2 from, Vector2 to, double percent)
		{
			return new Vector2(from.X.EasedLinear(to.X, percent), from.Y.EasedLinear(to.Y, percent));
		}

		/// <summary>
		/// Rewrites the texture's pixels in place and returns the same texture. Byte4 holds
		/// channels as 0–255, so alpha 128 scales (200, 100, 50) to (100, 50, 25). The packed value
		/// puts alpha in the top byte and red in the lowest.
		/// </summary>
		public static Texture2D Premultiply(this Texture2D texture)
		{
			Byte4[] data = new Byte4[texture.Width * texture.Height];
			texture.GetData(data);
			for (int i = 0; i < data.Length; i++)
			{
				Vector4 c = data[i].ToVector4();
				float alpha = c.W / 255f;
				int a = (int)c.W;
				int r = (int)(alpha * c.X);
				int g = (int)(alpha * c.Y);
				int b = (int)(alpha * c.Z);
				data[i].PackedValue = (uint)((a << 24) + (b << 16) + (g << 8) + r);
			}
			texture.SetData(data);
			return texture;
		}
	}
}
