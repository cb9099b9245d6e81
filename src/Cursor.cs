/*
 * Moves the level editor's pointer and snaps a selection box to the level grid. Update moves the
 * pointer by left stick, and lets the mouse take over whenever its pixel position changes inside
 * the screen. It then clamps the pointer and snaps it to a 32 or 8 unit grid, shifted by the
 * camera, into cx and cy. Draw uses those values.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace SmashBox
{
	public class Cursor
	{
		/// <summary>
		/// Layer depth for the selection corners; the pointer is drawn at z + .0001 to keep the two
		/// depths apart.
		/// </summary>
		float z = .9f;
		
		public Level level;
		public int cx, cy;
		public double x, y;
		public int height = 32;
		public int top = 0;
		/// <summary>
		/// Last mouse position in scaled pixels; the mouse overrides stick movement only when this
		/// changes, so a still mouse does not pin the pointer.
		/// </summary>
		int mx, my;
		    
		public void Update(double d)
		{
			x += Pad.Default.LS.X * d * 320;
			y += Pad.Default.LS.Y * d * 320;
					
			int mouseX = (int)(Input.MouseX / Renderer.PixelScale),
			    mouseY = (int)(Input.MouseY / Renderer.PixelScale);
			if (mouseX != mx || mouseY != my)
			{
				if (Input.MouseX >= 0 && Input.MouseY >= 0 && Input.MouseX <= Renderer.ScreenWidth && Input.MouseY <= Renderer.ScreenHeight)
				{
					x = mx = mouseX;
					y = my = mouseY;
				}
			}
			
			if (x < 0) x = 0;
			if (y < 0) y = 0;
			if (x > level.width + 128) x = level.width + 128;
			if (y > 240) y = 240;
			
			int step = EditControls.Fine > 0? 8 : 32;
			// The camera offset turns screen x into level x before snapping. For example, x 100
			// and camera 50 give 150, which snaps to 128 on the 32 grid and to 144 on the 8 grid.
			cx = (int)((x + level.camera) / step) * step;
			cy = (int)(y / step) * step;
			
			if (EditControls.Fine > 0)
				cy -= top;
			
			// Keeps a 32-wide selection inside the level width, and keeps the selection's bottom,
			// cy + top + height, at or above 224.
			if (cx > level.width - 32) cx = level.width - 32;
			if (cy > 224- top - height) cy = 224 - top - height;
		}
		
		public void Draw()
		{
			if (height > 0)
				DrawSelection(cx - level.camera, cy + top, 32, height);

			Renderer.SpriteBatch.Draw(Data.cursor, new Vector2((int)x, (int)y), new Rectangle(EditControls.Paint > 0 ? 24 : 16, 16, 8, 8), 
				Color.White, 0, Vector2.Zero, 1f, SpriteEffects.None, z + .0001f);
		}
		
		/// <summary>
		/// Draws only four 8x8 corner pieces at the corners of the w by h box, with no edges
		/// between them.
		/// </summary>
		void DrawSelection(int x, int y, int w, int h)
		{
			Renderer.SpriteBatch.Draw(Data.cursor, new Vector2(x, y), new Rectangle(0, 16, 8, 8), Color.White, 0, Vector2.Zero, 1f, SpriteEffects.None, z);
			Renderer.SpriteBatch.Draw(Data.cursor, new Vector2(x + (w-8), y), new Rectangle(8, 16, 8, 8), Color.White, 0, Vector2.Zero, 1f, SpriteEffects.None, z);
			
			Renderer.SpriteBatch.Draw(Data.cursor, new Vector2(x, y + (h-8)), new Rectangle(0, 24, 8, 8), Color.White, 0, Vector2.Zero, 1f, SpriteEffects.None, z);
			Renderer.SpriteBatch.Draw(Data.cursor, new Vector2(x + (w-8), y + (h-8)), new Rectangle(8, 24, 8, 8), Color.White, 0, Vector2.Zero, 1f, SpriteEffects.None, z);
		}
	}
}
