/*
 * Keeps named integer counters and converts them to and from an Atom that holds one child per
 * counter.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace SmashBox
{
	public class Stats
	{
		public static Dictionary<string, int> numbers = new Dictionary<string, int>();
		
		public static void Update(double d)
		{
			
		}
		
		static Atom Atom
		{
			get
			{
				List<Atom> list = new List<Atom>();
				foreach (string s in numbers.Keys)
					list.Add(new Atom() { name = s, value = numbers[s] });
				return new Atom() { value = list };
			}
			set
			{
				// Children overwrite or add counters by name, keys not in the list are kept, and
				// each value must unbox to int.
				foreach (Atom a in value.List)
					numbers[a.name] = (int)a.value;
			}
		}
	}
}
