/*
 * An unbreakable box shown only while the player overlaps a 128-pixel square that starts 48 pixels
 * left of and above its position. When they leave it plays its disappear animation and hides once
 * that ends, while the editor always draws it.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SmashBox
{
	public class SteelInvisiBox : Entity
	{
		bool visible;

		public SteelInvisiBox()
		{
			cel = 13;
			texture = Data.boxes;
			animation = "SteelInvisiBox Disappear";
			animation.looping = false;
			animation.fps = 9000;
			// A huge rate advanced one step leaves the disappear animation already finished, so
			// the box starts hidden.
			animation.Update(1);
		}

		public override void Update(double d)
		{
			base.Update(d);
			visible = level.Player.Overlaps(x - 48, y - 48, 128, 128);
			if (visible) animation.Loop("SteelInvisiBox Appear", 60);
			else animation.Play("SteelInvisiBox Disappear", 60);
		}

		public override void Draw()
		{
			if (visible || !animation.finished)
				base.Draw();
		}

		public override void DrawEdit()
		{
			Renderer.DrawCel(Data.boxes, (int)x - level.camera, (int)y, 13, z);
		}

		public override void Punched()
		{
			Sound.Play("metal clang");
		}

		public override bool Destroy()
		{
			return false;
		}
	}
}
