/*
 * Shows a custom or editable level as a menu entry. While the entry is highlit, it loads the level
 * file once. The loaded text is parsed into data, and the name and author are read from it. The
 * entry fades in a dark box and types out the author line. Its action either plays the level or
 * opens it in the editor, depending on category.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace SmashBox
{
	public class CustomLevelStamp : Stamp
	{
		public string category; // "custom" or "edit"
		public string name = "";
		public string author = "";
		public Atom data;
		double alpha = 0.5;
		double fadeStep;
		Vector2 boxSize = Vector2.Zero;
		/// <summary>
		/// Set when a load request is issued and cleared only by a parsed result in SetData, so
		/// Update does not ask again every frame while data is still null.
		/// </summary>
		bool loading;
		
		Typer typer = new Typer();
		
		public CustomLevelStamp()
		{
			normalSize = new Vector2(DefaultWidth, 16);
			expandedSize = new Vector2(DefaultWidth, 40);
		}
		
		public override void Update(double d)
		{
			if (name != "" && name != "Levels" && Highlit && data == null && !loading)
			{
				Briefcase.Data.Load(name, "lvl", SetData);
				loading = true;
			}
			
			// The box opacity and its width both come from fadeStep, so the box widens and darkens
			// together as the entry becomes highlit.
			fadeStep = fadeStep.To(Highlit ? 1 : 0, d*3);
			alpha = Extensions.EasedOut(0.8, fadeStep);
			boxSize = new Vector2(Extensions.EasedOut(DefaultWidth, fadeStep), Size.Y);
			
			// Set on every update, so it overrides the height of 40 given in the constructor.
			expandedSize.Y = 30;
			
			typer.Update(d);
			
			base.Update(d);
		}
		
		void SetData(string text)
		{
			// Blank text renames the entry to "bad file" and leaves loading set, so Update makes
			// no further load request.
			if (Core.StringIsBlank(text))
			{
				name = "bad file";
				author = "";
				data = null;
				return;
			}
			
			data = Atom.Parse(text);

			if (data != null && Core.StringIsBlank(data.name))
				data.name = name;
			
			// A blank or missing stored name is filled from the atom's own name and written back
			// into the data.
			if (!data.Has("name") || Core.StringIsBlank((string)data["name"]))
			{
				name = data.name;
				data.Add("name", name);
			}
			else
				name = (string)data["name"];
			
			author = data.Has("author") ? (string)data["author"] : "";
			
			loading = false;
		}
		
		public override void Draw()
		{
			Renderer.ColorBox(
				(int)position.X,
				(int)position.Y,
				(int)boxSize.X,
				(int)boxSize.Y,
				new Color(0, 0, 0, (float)alpha), 0.8f
			);
			Renderer.EndBatch();
			
			
			Data.fontSmall.Draw(name, (int)position.X-2, (int)position.Y+4, Font.headcolor);
			
			// The typed author line appears only while the entry is highlit and after its data has
			// loaded.
			if (Highlit && data != null)
			Data.fontSmall.Draw(typer, (int)position.X-2, (int)position.Y+16, Font.textcolor);
			
			Renderer.EndBatch();
		}
		
		protected override void Selected()
		{
			// Starts typing the author line when the entry is selected, using "anonymous" when the
			// author is blank.
			typer.Start("Made by " + (Core.StringIsBlank(author) ? "anonymous" : author));
		}
		
		public override void Action()
		{
			if (category == "custom")
			{
				Core.SetState(Core.State.Custom);
				Game.LoadCustom(data);
				Sound.Play("menu start");
				Core.CloseMenus();
			}
			
			if (category == "edit")
			{
				Core.editor.LoadAtom(data);
			}
		}
	}
}
