/*
 * Reads and writes a tab-indented text format as a tree of Atom nodes, each with an optional name
 * and a value that is either a scalar or a list of child atoms. Parse splits the text into
 * non-blank lines and records each line's tab depth. It then recurses, so lines indented under a
 * bare "name:" become that atom's children, and several values on one line become a compact list.
 * Data walks the tree back into the same format. The implicit conversions and indexers let callers
 * read fields as strings, numbers or flags.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.Xna.Framework;

namespace SmashBox
{
	public class Atom
	{
		public string name;
		public object value;
		/// <summary>
		/// Set on lists read from a single line; Data then writes them back on one line,
		/// space-separated, after "name:".
		/// </summary>
		public bool compact;

		/// <summary>
		/// Also sees through an atom whose value is itself an atom; null for scalar values.
		/// </summary>
		public List<Atom> List
		{
			get
			{
				if (value is List<Atom>)
					return (List<Atom>)value;
				if (value is Atom)
					return ((Atom)value).List;
				return null;
			}
		}

		public Atom this[int i]
		{
			get
			{
				return List[i];
			}
		}

		/// <summary>
		/// Returns the first child with that name; First throws when none matches, so optional
		/// fields are checked with Has first.
		/// </summary>
		public Atom this[string s]
		{
			get
			{
				return List.First(a => a.name == s);
			}
		}

		public static implicit operator string(Atom atom)
		{
			if (atom.value != null)
			{
				if (atom.value is string)
					return (string)atom.value;
				if (atom.value is List<Atom>)
					return atom.Data();
				// Numbers are written with a dot whatever the system's culture, as they are read.
				return Convert.ToString(atom.value, CultureInfo.InvariantCulture);
			}
			return "";
		}

		public static implicit operator double(Atom atom)
		{
			// Strings are parsed with double.Parse in the invariant culture, so a non-numeric or null
			// value throws.
			return atom.value is double ? (double)atom.value : atom.value is int ? (int)atom.value : double.Parse((string)atom.value, CultureInfo.InvariantCulture);
		}

		public static implicit operator bool(Atom atom)
		{
			if (atom.value is bool)
				return (bool)atom.value;
			// Any other value goes through the string conversion. Text holding a t or y in any
			// case is true, so "yes" and "true" are true, while "no", "false", "0" and an empty
			// value are false.
			string s = ((string)atom).ToLower();
			return s.Contains('t') || s.Contains('y');
		}

		public static implicit operator int(Atom atom)
		{
			return atom.value is int ? (int)atom.value : int.Parse((string)atom.value);
		}

		/// <summary>
		/// Only name and value carry over; compact starts false.
		/// </summary>
		public static implicit operator Atom(AtomStrict old)
		{
			return new Atom()
			{
				name = old.name,
				value = old.value
			};
		}

		public bool Has(string name)
		{
			// A child also matches by a bare string value, so a lone "wrap" line counts as present
			// just as "wrap: 1" does.
			return List != null && List.Any(a => a.name == name || a.value is string && (string)a.value == name);
		}

		public bool HasValue(string name)
		{
			return List.Any(a => a.name == name && a.value != null);
		}

		public bool Add(string name, object value)
		{
			return Add(new Atom() { name = name, value = value });
		}

		public bool Add(Atom atom)
		{
			// An empty atom becomes a list on its first child; an atom holding any other value
			// refuses and returns false.
			if (value == null) value = new List<Atom>();
			if (!(value is List<Atom>))
				return false;
			List.Add(atom);
			return true;
		}

		public bool AddValue(object value)
		{
			return Add(new Atom() { value = value });
		}

		public static Atom Parse(string input)
		{
			input = input.Replace("\r", "");
			while (input[0] == '\n') input = input.Substring(1);
			List<string> lines = SplitIntoLines(input);
			if (lines.Count <= 0) return null;
			// Depths are measured before the Trim below, which strips the tabs they count.
			List<int> depths = lines.Select(line => GetDepth(line)).ToList();
			for (int i = 0; i < lines.Count; i++)
				lines[i] = lines[i].Trim();
			int index = 0;
			return Atom.Parse(lines, depths, ref index);
		}

		/// <summary>
		/// Reads every line at the depth of line i into sibling atoms and stops at the first
		/// shallower line; deeper lines are consumed by the recursive call for the block above
		/// them. Returns a lone atom directly, or an unnamed atom wrapping the list when there are
		/// several.
		/// </summary>
		static Atom Parse(List<string> lines, List<int> depths, ref int i)
		{
			int depth = depths[i];
			Atom atom = new Atom();
			List<Atom> atoms = new List<Atom>();
			while (i < lines.Count)
			{
				string line = lines[i];
				if (depths[i] < depth) break;
				if (!Core.StringIsBlank(line) && depths[i] == depth)
				{
					List<string> tokens = SplitIntoTokens(lines[i]);
					atom.name = tokens[0].Contains(':') ? tokens[0].Replace(":", "") : null;
					if (Core.StringIsBlank(atom.name)) atom.name = null;
					// A bare token, or a name with one token, is a scalar string, as in "item2" or
					// "itemA-C:sea".
					if (tokens.Count == 1 && Core.StringIsBlank(atom.name) || !Core.StringIsBlank(atom.name) && tokens.Count == 2)
						atom.value = tokens[tokens.Count - 1];
					else if (atom.name != null && tokens.Count == 1)
					{
						// A name with nothing after it opens a block when the next line is
						// indented deeper.
						if (depths.Count > i + 1 && depths[i + 1] > depth)
						{
							i++;
							atom = Atom.Parse(lines, depths, ref i);
							// A block of one child comes back bare, so it is wrapped in a list
							// as a block of several is.
							if (atom.name != null || atom.compact || !(atom.value is List<Atom>))
								atom = new Atom() { value = new List<Atom>() { atom } };
							atom.name = tokens[0].Replace(":", "");
							// The recursive call leaves i on the first line after the block;
							// stepping back one offsets the i++ below so that line is not skipped.
							i--;
						}
					}
					else
					{
						// Two or more values make a compact list, each token parsed on its own:
						// "itemB-A: 1 2 3" gives three unnamed string atoms.
						if (!Core.StringIsBlank(atom.name)) tokens.RemoveAt(0);
						atom.value = tokens.Select(t => Atom.Parse(t)).ToList();
						atom.compact = true;
					}
					atoms.Add(atom);
					atom = new Atom();
				}
				i++;
			}
			return atoms.Count > 1 ? new Atom() { value = atoms } : atoms[0];
		}

		/// <summary>
		/// Counts leading tabs and ignores spaces among them, so "\t \tx" is depth 2; a line of
		/// only whitespace gives -1.
		/// </summary>
		public static int GetDepth(string input)
		{
			int depth = 0;
			for (int i = 0; i < input.Length; i++)
			{
				if (input[i] == '\t') depth++;
				else if (input[i] != ' ') return depth;
			}
			return -1;
		}

		public static List<string> SplitIntoTokens(string input)
		{
			List<string> tokens = new List<string>();
			// if a name exists, save it and trim it off
			int i = input.IndexOf(':');
			// A colon at index 0 is not a name. The name token keeps its colon, so "a:b" gives
			// "a:" and then "b".
			if (i > 0)
			{
				tokens.Add(input.Substring(0, i + 1));
				input = input.Substring(i + 1);
			}
			i = 0;
			int c = input.IndexOf("//");
			// Text from "//" on is dropped unless it starts the line.
			if (c > 0) input = input.Substring(0, c);
			input = input.Trim();
			while (i < input.Length && i >= 0)
			{
				int j = input.IndexOf(' ', i);
				int k = input.IndexOf('"', i);
				// A quote before the next space starts a quoted token, kept whole without its
				// quotes. In say "hi there" x, m lands on the last e, the token is hi there, and i
				// jumps past the closing quote and its space to x.
				if (k < j && k >= 0)
				{
					int m = input.IndexOf('"', k + 1) - 1;
					if (m < 0)
					{
						tokens.Add(input.Substring(k + 1));
						return tokens;
					}
					tokens.Add(input.Substring(k + 1, m - k));
					if (m > 0) i = m + 3;
					else return tokens;
				}
				else if (j > 0)
				{
					tokens.Add(input.Substring(i, j - i));
					i = j + 1;
				}
				else
				{
					tokens.Add(input.Substring(i));
					break;
				}
			}
			return tokens;
		}

		static List<string> SplitIntoLines(string input)
		{
			string[] lines = input.Split(new char[] { '\n', '\r' });
			return lines.Where(l => !Core.StringIsBlank(l)).ToList();
		}

		public string Data()
		{
			// Starting at -1 puts top-level children at depth 0, with no tabs.
			return Data(-1);
		}

		string Data(int depth)
		{
			string data = "";
			string tabs = depth > 0 ? new string('\t', depth) : "";
			if (value is List<Atom>)
			{
				// only add colons and such if a name is assigned to the container
				List<Atom> atoms = (List<Atom>)value;
				if (!Core.StringIsBlank(this.name)) data += tabs + this.name + ":" + (compact ? "" : "\n");
				// add all the sub-atoms, allowing one-liner abilities
				int count = atoms.Count;
				for (int i = 0; i < count; i++)
				{
					// Compact children are trimmed and joined by single spaces after "name:", e.g.
					// "itemB-A:1 2 3"; other children go one per line at depth+1.
					string line = (compact && i > 0 ? " " : "") + atoms[i].Data(depth + 1) + (i >= count - 1 ? "" : (compact ? "" : "\n"));
					if (compact)
					{
						// a compacted string has no tabs or newlines
						line = line.Replace("\t", "");
						line = line.Trim();
					}
					data += (i == 0 && Core.StringIsBlank(name) ? tabs : "") + line + (compact && i < count - 1 ? " " : "");
				}
			}
			else if (value != null)
				data += tabs + (Core.StringIsBlank(name) ? "" : name + ": ") + (string)this;
			return data;
		}

		/// <summary>
		/// Passes a sample with a flag, named scalars, nested blocks and a compact line through
		/// Parse and Data twice; the results stay in locals.
		/// </summary>
		static void Test()
		{
			string original = "item0\n" +
				"listA:\n" +
				"\titemA-A:3\n" +
				"\titemA-B\n" +
				"\titemA-C:sea\n" +
				"\titemA-D:\n" +
				"\t\titemB-A: 1 2 3 4 5 6 seven 8\n" +
				"\t\titemB-B\n" +
				"\titemA-E\n" +
				"item2\n" +
				"listC:\n" +
				"\titemC-A\n" +
				"\titemC-B: butt\n" +
				"\tlistD:\n" +
				"\t\titemD-A\n" +
				"\t\titemD-B\n" +
				"item3";
			Atom atoms = Atom.Parse(original);
			string written = atoms.Data();
			Atom read = Atom.Parse(written);
			string output = read.Data();
		}
	}
}
