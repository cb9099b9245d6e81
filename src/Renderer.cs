/*
 * Holds the shared drawing state: one SpriteBatch that is begun lazily on first access with the
 * current static settings and ended by EndBatch. Changing the sort mode, blend state or effect
 * therefore takes effect only after the batch has been ended. A frame is drawn at 424x240 into
 * gameRender (LowRes), scaled onto the screen-sized screenRender (FullRes and FillScreenWith), and
 * then drawn to the back buffer by Present. The file also holds Mover, a powered horizontal
 * platform; Dropper, a platform that falls after the player lands on it; and Emblem, a pickup that
 * sets level.emblemFound.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SmashBox
{
    public class Renderer
    {
        public static Texture2D pixel;
        public static int ScreenWidth;
        public static int ScreenHeight;
        public static GraphicsDeviceManager DeviceManager;

        static bool batchStarted = false;
        private static SpriteBatch batch;
        public static SpriteSortMode spriteSortMode = SpriteSortMode.FrontToBack;
        public static Effect spriteEffect;
        public static BlendState spriteBlendState = BlendState.AlphaBlend;
        public static SamplerState samplerState = SamplerState.PointClamp;
        public static DepthStencilState depthStencilState = DepthStencilState.None;
        public static RasterizerState rasterizerState;
        public static RenderTarget2D gameRender;
        public static RenderTarget2D screenRender;
        public static Texture2D gameTexture;
        public static Texture2D screenTexture;

        public static double PixelScale
        {
            // Screen pixels per game pixel; for example, a 720-pixel-high screen at screenScale 1
            // gives 3.0.
            get { return ScreenHeight / 240.0 * Settings.screenScale; }
        }
        public static int PixelWidth
        {
            // Visible width in game pixels; for example, 1280 / 3.0 gives about 426 at screenScale
            // 1.
            get { return (int)(((ScreenWidth / PixelScale)) * Settings.screenScale); }
        }
        public static int ScaleTop
        {
            // Top margin left when screenScale shrinks the picture; for example, 720 at 0.9 gives
            // (720 - 648) / 2 = 36.
            get { return (int)(ScreenHeight - ScreenHeight * Settings.screenScale) / 2; }
        }
        public static GraphicsDevice GraphicsDevice
        {
            get { return Core.Instance.GraphicsDevice; }
        }
        public static SpriteBatch SpriteBatch
        {
            get
            {
                batch = batch ?? new SpriteBatch(GraphicsDevice);
                // The batch begins only once per run between EndBatch calls, so settings changed
                // mid-batch wait for the next Begin.
                if (!batchStarted)
                {
                    batch.Begin(spriteSortMode, spriteBlendState, samplerState, depthStencilState, rasterizerState, spriteEffect);
                }
                batchStarted = true;
                return batch;
            }
        }
        public static void Initialize()
        {
            DeviceManager = new GraphicsDeviceManager(Core.Instance);
            DeviceManager.IsFullScreen = Settings.fullscreen;
            // In fullscreen the back buffer takes the desktop display size; otherwise it uses the
            // width and height from Settings.
            DeviceManager.PreferredBackBufferWidth = ScreenWidth = Settings.fullscreen ? GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Width : Settings.width;
            DeviceManager.PreferredBackBufferHeight = ScreenHeight = Settings.fullscreen ? GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Height : Settings.height;
            DeviceManager.SynchronizeWithVerticalRetrace = true;
            DeviceManager.ApplyChanges();
        }
        public static void SetFullscreen(bool on)
        {
            DeviceManager.IsFullScreen = Settings.fullscreen = on;
            DeviceManager.PreferredBackBufferWidth = ScreenWidth = Settings.fullscreen ? GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Width : Settings.width;
            DeviceManager.PreferredBackBufferHeight = ScreenHeight = Settings.fullscreen ? GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Height : Settings.height;
            DeviceManager.ApplyChanges();
            // Marks the screen target as stale so the next FullRes recreates it at the new size.
            resolutionChanged = true;
        }
        public static void LoadTextures()
        {
            pixel = new Texture2D(GraphicsDevice, 1, 1);
            // A 1x1 white texture that ColorBox and the grid stretch and tint into boxes and
            // lines.
            pixel.SetData(new Color[] { Color.White });
            // PreserveContents keeps the game image intact while other targets are bound in
            // between draws.
            gameRender = new RenderTarget2D(GraphicsDevice, 424, 240, false, SurfaceFormat.Color, DepthFormat.None, 0, RenderTargetUsage.PreserveContents);
        }
        public static void RestartBatch(Effect effect, SpriteSortMode sortMode, BlendState blendState)
        {
            // The effect, sort mode and blend state are stored before the batch ends, so the next
            // batch begins with them.
            if (blendState == null) blendState = BlendState.AlphaBlend;
            spriteEffect = effect; spriteSortMode = sortMode; spriteBlendState = blendState; EndBatch(); 
        }
        public static void EndBatch()
        {
            if (batchStarted)
                batch.End();
            batchStarted = false;
        }
        public static void ColorBox(int x, int y, int w, int h, Color color)
        {
            ColorBox(x, y, w, h, color, 1);
        }
        public static void ColorBox(int x, int y, int w, int h, Color color, float depth)
        {
            SpriteBatch.Draw(pixel, new Rectangle(x, y, w, h), new Rectangle(0, 0, 1, 1), color, 0, Vector2.Zero, SpriteEffects.None, depth);
        }
        public static void DrawCel(Texture2D texture, int x, int y, int c, float z)
        {
            // Cels are 32x32 and numbered row by row; for example, on a 256-wide texture, cel 10
            // is column 2 of row 1, at source (64, 32).
            int w = texture.Width / 32;
            SpriteBatch.Draw(texture, new Rectangle(x, y, 32, 32), new Rectangle(c % w * 32, c / w * 32, 32, 32), Color.White, 0, Vector2.Zero, SpriteEffects.None, z);
        }
        public static void Clear(Color color)
        {
            GraphicsDevice.Clear(color);
        }
        public static void LowRes()
        {
            // Any open batch must be flushed before the render target changes, or its sprites
            // would land on the new target.
            EndBatch();
            GraphicsDevice.SetRenderTarget(gameRender);
        }
        static bool resolutionChanged = true;
        public static void FullRes()
        {
            EndBatch();
            if (resolutionChanged)
            {
                // The target of the old size is released.
                if (screenRender != null) screenRender.Dispose();
                screenRender = new RenderTarget2D(GraphicsDevice, ScreenWidth, ScreenHeight, false, SurfaceFormat.Color, DepthFormat.None, 0, RenderTargetUsage.PreserveContents);
            }
            resolutionChanged = false;
            GraphicsDevice.SetRenderTarget(screenRender);
        }
        public static void FillScreenWith(Texture2D texture)
        {
            // Example: for a 1280x720 screen and the 424x240 game image at screenScale 1, scale is
            // 3, the destination is 1272x720, destY is 0 and destX is 4.
            float scale = ScreenHeight / (float)(texture.Height);
            float s2 = scale * (float)Settings.screenScale;
            int destW = (int)(texture.Width * s2), destH = (int)(texture.Height * s2);
            int destY = (int)(((texture.Height * scale) - destH) / 2);
            int destX = (ScreenWidth - destW) / 2;
            FullRes();
            SpriteBatch.Draw(texture, new Rectangle(destX, destY, destW, destH), Color.White);
            EndBatch();
        }
        public static void Present()
        {
            // A null render target selects the back buffer, onto which the composed screen image
            // is copied.
            GraphicsDevice.SetRenderTarget(null);
            SpriteBatch.Draw(screenRender, Vector2.Zero, Color.White);
            EndBatch();
        }
    }
    public class Mover : MovingEntity
    {
        private bool left = false;
        public Mover()
        {
            h = 8; z = 0.4f;
            cel = 64;
            texture = Data.items;
            animation = "Platform Right";
        }
        public override bool Destroy()
        {
            return false;
        }
        public override void Update(double d)
        {
            base.Update(d);
            bool powered = level.powers.Contains(trigger);
            if (powered)
            {
                xv = (left ? -64 : 64);
                // The platform reverses at walls or once it passes 4 pixels beyond either level
                // edge, moving at 64 pixels per second.
                if (leftwall || x < -4)
                {
                    left = false;
                }
                if (rightwall || x + w > level.width + 4)
                {
                    left = true;
                }
            }
            else xv = 0;
            animation.Loop(!powered ? "Platform Horizontal Unpowered" : left ? "Platform Left" : "Platform Right");

        }
        public override bool Blocks(MovingEntity other, int x, int y)
        {
            // Acts as a one-way platform for the player while nothing, or only spikes, is stuck to
            // it, using the same landing test as Lifter.
            if (stuck == null || stuck is Spikes)
            {
                if (other is Player)
                {
                    if (x == 0 && y > 0)
                    {
                        return (!(other is Player) || (other as Player).downjump <= 0) && other.y + other.h - other.yt <= this.y + 4;
                    }
                    else return false;

                }
            }
            return true;
        }
    }
    public class Dropper : Platform
    {
        private double timer;
        private double velocity;
        public Dropper()
        {
            h = 16; z = 0.4f;
            cel = 4;
            texture = Data.items;
            animation = "Platform Idle";
        }
        public override bool Blocks(MovingEntity other, int x, int y)
        {
            return timer <= 0.5 && base.Blocks(other, x, y);
        }
        public override void Update(double d)
        {
            base.Update(d);
            // The timer starts once the player lands on top, falling or still with feet at its top
            // edge, and after that it keeps running even if the player leaves.
            if ((timer > 0 || (level.Player.yv >= 0 && level.Player.y + level.Player.h <= y + 1 && Overlaps(level.Player.x, level.Player.y + level.Player.h, level.Player.w, 1))))
                timer += d;
            // After 0.5 s the platform stops blocking and accelerates at 1280 pixels per second
            // squared; it is removed after falling past y 320.
            if (timer > 0.5)
            {
                velocity += d * 1280;
            }
            y += velocity * d;
            if (y > 320)
            {
                kill = true;
            }
            animation.Loop(timer > 0.5 ? "Platform Drop" : timer > 0 ? "Platform Drop Prepare" : "Platform Idle");
        }
    }
    public class Emblem : Entity
    {
        public Emblem()
        {
            h = 32;
            z = 0.4f;
            cel = 56;
            texture = Data.items;
            animation = "Ooze Idle";
        }
        public override void Update(double d)
        {
            base.Update(d);
            // Collection requires the player to touch the central 16x16 area of the 32-pixel
            // emblem, not just its edges.
            if (level.Player.Overlaps(x + 8, y + 8, 16, 16))
            {
                kill = true;
                Sound.Play("emblem");
                level.emblemFound = true;
                level.Add(new Explosion("Ooze Pop") { x = x + 16, y = y + 16 });
            }
        }
        public override bool Blocks(MovingEntity other)
        {
            return false;
        }
    }
}
