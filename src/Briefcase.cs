using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;

namespace SmashBox
{
	/// <summary>
	/// Saves and loads text files through Scribe, putting level files under a Levels folder.
	/// </summary>
	public class Briefcase
	{
		public static Briefcase Data = new Briefcase();

		public void Save(string data, string name, string ext, BoolDelegate callback)
		{
			// Adds a dot and the extension only when one is given, so an empty ext saves the bare
			// name.
			// Reports whether the write succeeded.
			callback(Scribe.Write(data, (ext == "lvl" ? "Levels//" : "") + name + (ext == "" ? "" : "." + ext)));
		}

		public void Load(string name, string ext, StringDelegate callback)
		{
			if (callback != null)
				callback(Scribe.Read((ext == "lvl" ? "Levels\\" : "") + name + (ext == "" ? "" : "." + ext)));
		}

		/// <summary>
		/// Hands the callback the paths of the level files saved under Levels, whatever the ext.
		/// </summary>
		public void List(string ext, StringListDelegate callback)
		{
			callback(Directory.Exists("Levels/") ? Directory.GetFiles("Levels/", "*.lvl").ToList() : new List<string>());
		}
	}
}
