/*
 * Shows one campaign stage and its saved progress as a menu entry. Update relabels the entry from
 * its index and drives its fade. Draw shows the name, which is marked when skipped, and, while
 * highlit, the runs, the secret flag and the times. Its action continues the campaign from this
 * stage.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace SmashBox
{
	public class GameLevelStamp : Stamp
	{
		public string name = "";
		public Progress progress;
		public int index;
		double alpha = 0.5;
		double fadeStep;
		Vector2 boxSize = Vector2.Zero;
		
		public GameLevelStamp()
		{
			normalSize = new Vector2(DefaultWidth, 16);
			expandedSize = new Vector2(DefaultWidth, 52);
		}
		
		/// <summary>
		/// The label is rebuilt from index on every update, so a changed index shows on the next
		/// frame.
		/// </summary>
		public override void Update(double d)
		{		
			name = "Stage " + index.ToString();
			
			fadeStep = fadeStep.To(Highlit ? 1 : 0, d*3);
			alpha = Extensions.EasedOut(0.8, fadeStep);
			boxSize = new Vector2(Extensions.EasedOut(DefaultWidth, fadeStep), Size.Y);
			
			base.Update(d);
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
			
			Data.fontSmall.Draw(progress.skipped ? name + " (skipped)" : name, (int)position.X-2, (int)position.Y+4, progress.skipped ? Font.accentcolor : Font.headcolor);
			
			if (Highlit)
			{
				// The shown run count is one more than the stored progress.runs.
				Data.fontSmall.Draw("runs: " + (progress.runs + 1), (int)position.X-2, (int)position.Y+16, Font.textcolor);
				if (progress.secret)
					Data.fontSmall.Draw("Ooze Found", (int)position.X+104, (int)position.Y+16, Font.accentcolor);
				
				Data.fontSmall.Draw("total time:", (int)position.X-2, (int)position.Y+28, Font.textcolor);
				Data.fontSmall.Draw("best time:", (int)position.X-2, (int)position.Y+40, Font.textcolor);
				
				// The custom format places the digits and ':' literally, then replaces the decimal
				// point, so 12.5 displays as "0:12:50".
				Data.fontSmall.Draw(progress.time.ToString("0:00.00").Replace('.',':'), (int)position.X+104, (int)position.Y+28, Font.textcolor);
				Data.fontSmall.Draw(progress.fastest.ToString("0:00.00").Replace('.',':'), (int)position.X+104, (int)position.Y+40, Font.textcolor);
			}
			
			Renderer.EndBatch();
		}
		
		protected override void Selected()
		{
		}
		
		public override void Action()
		{
			// Continue(index) increments the stage before loading, so stage index + 1 is loaded;
			// in-game that stage displays as index, matching this label.
			Game.Continue(index);
			Sound.Play("menu start");
		}
	}
}
