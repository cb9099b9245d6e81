/*
 * Holds the shared textures and small font, which Load fills after preloading sounds, music,
 * animations, fonts and background sequences. Entities read these fields in their constructors, so
 * Load has to run first.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace SmashBox
{
	public class Data
	{

		public static ManagedTexture boxes;
		public static ManagedTexture items;
		public static ManagedTexture munter;
		public static ManagedTexture debris;
		public static ManagedTexture explosions;
		public static ManagedTexture title;
		public static ManagedTexture ground;
		public static ManagedTexture cursor;
		public static Font fontSmall;

		static Dictionary<int, Atom> campaignAtoms = new Dictionary<int, Atom>();

		public static void Load()
		{
			Sound.Preload();
			Music.Preload();
			Animation.Preload();
			Font.Preload();
			BackgroundSequence.Preload();
			boxes = ManagedTexture.Get("boxes");
			items = ManagedTexture.Get("items");
			munter = ManagedTexture.Get("munter");
			debris = ManagedTexture.Get("debris");
			explosions = ManagedTexture.Get("explosions");
			title = ManagedTexture.Get("title");
			ground = ManagedTexture.Get("ground");
			cursor = ManagedTexture.Get("cursor");
			fontSmall = Font.Get("fontSmall");
			CustomLevel.Watch();
		}

		/// <summary>
		/// Reads and parses each campaign level once and caches it, so later calls share the same
		/// Atom; index 7 reads Content\Levels\007.lvl.
		/// </summary>
		public static Atom GameAtom(int index)
		{
			if (!campaignAtoms.ContainsKey(index)) 
				campaignAtoms[index] = Atom.Parse(Scribe.Read("Content\\Levels\\" + index.ToString("000") + ".lvl"));
		   return campaignAtoms[index];
		}
	}
}
