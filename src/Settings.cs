/*
 * Holds display, audio and overlay options as statics and stores them through Briefcase under the
 * name "settings" as a list of Atoms. Load applies the stored values once LoadComplete receives
 * the text.
 */
using System;
using System.Collections.Generic;

namespace SmashBox
{
	public class Settings
	{
		public static int width = 1280;
		public static int height = 720;
		public static bool fullscreen = false;
		public static double sound = 1;
		public static double musicVolume = 1;
		public static bool grid = true;
		public static bool info = true;
		public static double screenScale = 1;

		public static void Save()
		{
			Briefcase.Data.Save((string)Atom, "settings", "", SaveComplete);
		}

		public static void Load()
		{
			Briefcase.Data.Load("settings", "", LoadComplete);
		}

		private static void SaveComplete(bool success)
		{
		}

		private static void LoadComplete(string text)
		{
			// Any parse or conversion failure is swallowed; settings assigned before the failing
			// one keep their new values.
			try
			{
				Atom = SmashBox.Atom.Parse(text);
			}
			// ReSharper disable once EmptyGeneralCatchClause
			catch
			{
			}
		}

		private static Atom Atom
		{
			get
			{
				List<Atom> atoms = new List<Atom>();
				// On/off flags are stored only when on, as bare values; screenScale is stored only
				// when below 1.
				if (fullscreen)
					atoms.Add(new Atom {value = "fullscreen"});
				atoms.Add(new Atom {name = "width", value = width});
				atoms.Add(new Atom {name = "height", value = height});
				atoms.Add(new Atom {name = "sound", value = sound});
				atoms.Add(new Atom {name = "music", value = musicVolume});
				if (screenScale < 1)
					atoms.Add(new Atom {name = "screenScale", value = screenScale});
				if (grid)
					atoms.Add(new Atom {value = "grid"});
				if (info)
					atoms.Add(new Atom {value = "info"});

				return new Atom {value = atoms};
			}
			set
			{
				// Width and height are raised to at least 320 and 240; a missing screenScale reads
				// as 1.
				fullscreen = value.Has("fullscreen");
				width = Math.Max((int)value["width"], 320);
				height = Math.Max((int)value["height"], 240);
				musicVolume = (double)value["music"];
				sound = (double)value["sound"];
				grid = value.Has("grid");
				info = value.Has("info");
				screenScale = value.Has("screenScale") ? (double)value["screenScale"] : 1;
			}
		}
	}
}
