/*
 * Renders each frame's backdrop into the low-resolution game target, then scales that target onto
 * the full-resolution screen target and can overlay an editor grid. Draw stores the camera and
 * derives the scroll step that DrawGround and DrawGrid both use, then draws the rear image and
 * background sequence, followed by either a scrolling ground strip or, on the final level, the
 * computer image with randomly flickering parts and a blinking cube. After compositing, it
 * switches back to the low-resolution target and clears it, so later drawing starts on a blank
 * game target. GameControls turns keyboard and pad state into flags plus counts of how many
 * updates each has been held.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace SmashBox
{
    public class Background
    {
        private static ManagedTexture computer = "computer";
        private static ManagedTexture computerStuff = "computerStuff";
        private static int camera, step;
        public static void Draw(int camera)
        {
            Background.camera = camera;
            // The step repeats every 32 pixels, matching the ground tile width; for example,
            // camera 100 gives step 4, so every tile shifts 4 pixels left.
            step = camera % 32;
            Renderer.LowRes();
            Renderer.Clear(new Color(0, 0, 0, 1));
            DrawRear();
            BackgroundSequence.DrawAll(camera);
            if (!Game.IsFinalLevel)
            {
                DrawGround();
            }
            else
            {
                // The x offset is -6 when the computer is destroyed and shaking, -2 when destroyed
                // but still, and -4 otherwise. While computerFlash is above zero, the source moves
                // to the second 240-pixel band of the texture.
                Renderer.SpriteBatch.Draw(computer, 
                    new Rectangle(Game.computerDestroyed ? Game.computerShake ? -6 : -2 : -4, 0, 432, 240), 
                    new Rectangle(0, Game.computerFlash > 0 ? 240 : 0, 432, 240), Color.White);
                // Ending the batch flushes the computer first, so the overlays drawn next go into
                // a fresh batch above it.
                Renderer.EndBatch();
                // Each part appears on about half the frames and shows one of two 40-pixel frames
                // at random, which makes the machine look busy.
                if (Core.random.Next(2) == 1)
                {
                    Renderer.SpriteBatch.Draw(computerStuff,
                        new Rectangle(174, 166, 40, 40),
                        new Rectangle(Core.random.Next(2) == 1 ? 0 : 40, 0, 40, 40), Color.White);
                }
                if (Core.random.Next(2) == 1)
                {
                    Renderer.SpriteBatch.Draw(computerStuff,
                        new Rectangle(219, 154, 40, 40), 
                        new Rectangle(Core.random.Next(2) == 1 ? 80 : 120, 0, 40, 40), Color.White);
                }
                // The cube is created on the first final-level frame and kept in a static field
                // across frames.
                if (cube == null) cube = new Cube();
                cube.step += (float)Core.elapsed;
                cubeFlicker -= Core.elapsed;
                // When the countdown runs out it restarts, at 0.04 s once the computer is
                // destroyed and 0.01 s before, and the cube's visibility flips, so the cube
                // blinks.
                if (cubeFlicker <= 0)
                {
                    cubeFlicker = Game.computerDestroyed ? 0.04 : 0.01;
                    cubeDraw = !cubeDraw;
                }
                if (cubeDraw)
                    cube.Draw();
            }
            Renderer.FullRes();
            Renderer.FillScreenWith(Renderer.gameRender);
            // Because && binds tighter than ||, the grid shows in the editor when not testing, or
            // in any mode while Settings.grid is on.
            if (Core.state == Core.State.Editor && !Core.editor.testing || Settings.grid) DrawGrid();
            Renderer.LowRes();
            Renderer.Clear(new Color(0, 0, 0, 1));
        }
        public static void DrawRear()
        {
            Renderer.SpriteBatch.Draw(ManagedTexture.Get("background"), new Rectangle(0, 0, 424, 240), Color.White);
            Renderer.EndBatch();
        }
        public static void DrawGround()
        {
            // Sixteen 32-pixel tiles starting at -32 - step span 512 pixels. With step 0 they run
            // from -32 to 480, which covers the 424-pixel view at any step.
            for (int i = 0; i < 16; i++)
            {
                Renderer.SpriteBatch.Draw(Data.ground, new Vector2(-32 - step + (i * 32), 216), Color.White);
            }
            Renderer.EndBatch();
        }
        private static void DrawGrid()
        {
            // Horizontal offset that centres the 424-pixel game area once it is scaled to the
            // screen.
            int left = (int)(Renderer.ScreenWidth - 424 * Renderer.PixelScale) / 2;
            Color minorColor = new Color(0.24f, 0.32f, 1f, 0.12f); Color majorColor = new Color(0.4f, 0.48f, 0.8f, 0.32f);
            double gridScale = Renderer.PixelScale * 32;
            Renderer.EndBatch();
            // The batch is ended before this, and again before blending is restored, because Begin
            // reads spriteBlendState only when a batch starts.
            Renderer.spriteBlendState = BlendState.NonPremultiplied;
            int top = Renderer.ScaleTop; double width = 424 * Renderer.PixelScale; double height = 224 * Renderer.PixelScale;
            double s = step * Renderer.PixelScale;
            Rectangle zero = new Rectangle(0, 0, 1, 1);
            // 28 minor lines spaced a quarter cell (8 game pixels) apart span the 224-pixel grid
            // height; the 8 major lines fall every 32 game pixels.
            for (int i = 0; i < 28; i++) Renderer.SpriteBatch.Draw(Renderer.pixel, new Rectangle(left, (int)(top + (i * gridScale / 4)), (int)width, 1), zero, minorColor, 0, Vector2.Zero, SpriteEffects.None, 0.99f);
            for (int i = 0; i < 8; i++) Renderer.SpriteBatch.Draw(Renderer.pixel, new Rectangle(left, (int)(top + (i * gridScale)), (int)width, 1), zero, majorColor, 0, Vector2.Zero, SpriteEffects.None, 1f);
            double pixelW = Renderer.PixelWidth * Renderer.PixelScale;
            for (int i = 0; i < 64; i++)
            {
                // Vertical lines move left by the scaled step so the grid scrolls with the ground,
                // and a line is drawn only when it lies strictly inside the game area.
                double x = left + (i * (gridScale * 0.25) - s);
                if (x > left && x < left + pixelW)
                    Renderer.SpriteBatch.Draw(Renderer.pixel, new Rectangle((int)x, top, 1, (int)height), zero, minorColor, 0, Vector2.Zero, SpriteEffects.None, 0.99f);
            }
            for (int i = 0; i < 16; i++)
            {
                double x = left + (i * gridScale) - s;
                if (x > left && x < left + pixelW)
                    Renderer.SpriteBatch.Draw(Renderer.pixel, new Rectangle((int)x, top, 1, (int)height), zero, majorColor, 0, Vector2.Zero, SpriteEffects.None, 1f);
            }
            Renderer.EndBatch();
            Renderer.spriteBlendState = BlendState.AlphaBlend;
        }
        private static Cube cube;
        private static double cubeFlicker;
        private static bool cubeDraw;
    }
    public class GameControls
    {
        public static bool Start, Back, Left, Right, Up, Down, Jump, Attack;
        public static int StartTime, BackTime, LeftTime, RightTime, UpTime, DownTime, JumpTime, AttackTime;
        public static void Update()
        {
            Start = Input.KeyDown(Keys.Enter) || Pad.Default.Start;
            Back = Input.KeyDown(Keys.Back) || Input.KeyDown(Keys.Escape) || Pad.Default.Back;
            Left = Input.KeyDown(Keys.Left) || Pad.Default.CLeft;
            Right = Input.KeyDown(Keys.Right) || Pad.Default.CRight;
            Up = Input.KeyDown(Keys.Up) || Pad.Default.CUp;
            Down = Input.KeyDown(Keys.Down) || Pad.Default.CDown;
            Jump = Input.KeyDown(Keys.LeftShift) || Input.KeyDown(Keys.RightShift) || Input.KeyDown(Keys.Z) || Pad.Default.A || Up;
            Attack = Input.KeyDown(Keys.LeftControl) || Input.KeyDown(Keys.RightControl) || Input.KeyDown(Keys.X) || Pad.Default.X || Pad.Default.B;
            // Each counter increments while its input is held and drops to 0 on release, so a
            // value of 1 marks the first update of a press. Jump also reads true while Up is held.
            StartTime = Start ? StartTime + 1 : 0;
            BackTime = Back ? BackTime + 1 : 0;
            LeftTime = Left ? LeftTime + 1 : 0;
            RightTime = Right ? RightTime + 1 : 0;
            UpTime = Up ? UpTime + 1 : 0;
            DownTime = Down ? DownTime + 1 : 0;
            JumpTime = Jump ? JumpTime + 1 : 0;
            AttackTime = Attack ? AttackTime + 1 : 0;
        }
    }
}
