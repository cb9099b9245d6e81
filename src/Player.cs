/*
 * Player movement, punching and animation, run each frame after the base MovingEntity update.
 * Update resets the push flags, runs base.Update, then Controls (acceleration, jumping, speed
 * caps, punching), then Animations, then landing and ceiling sounds; floor and roof are stored so
 * the next frame can spot the frame of contact. Jumping is gated by lastFloor, jumped, sprung and
 * a stuck check that samples goo under either side of the feet. Draw shows the teleport effect
 * until that animation finishes, and only then the normal sprite.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace SmashBox
{
    /// <summary>
    /// The hero of legend, the finest of heroes, the star of the show, the winner.
    /// </summary>
    public class Player : MovingEntity, IPushable
    {
        private bool Punching
        {
            // Punch sets punchCooler to 0.24, so this holds while it falls from 0.24 to 0.04, the
            // first 0.2 seconds after each punch.
            get { return punchCooler > 4.0 / 100; }
        }

        /// <summary>
        /// Set when a jump is taken and cleared only once Jump is released, so holding the button
        /// jumps once.
        /// </summary>
        private bool jumped = false;

        /// <summary>
        /// Set to 8 by a jump made while Down is held.
        /// </summary>
        public double downjump = 0;
        public bool sprung = false;

        private double punchCooler = 0;

        private Animation teleport;

        public bool pushing = false;
        public double pushtimer = 0;
        public bool hardpush = false;

        private bool wasFloor = false;
        private bool wasRoof = false;

        /// <summary>
        /// Seconds since the player was last on a floor; a jump is still allowed while this is
        /// below 0.08.
        /// </summary>
        private double lastFloor = 0;
        /// <summary>
        /// Blocks jumping on the frame after the player was stuck, until 0.1 seconds in the air or
        /// standing on a floor without being stuck.
        /// </summary>
        private bool wasStuck = false;

        /// <summary>
        /// Set while moving upward and cleared on landing, so Animations keeps the jump pose
        /// through the fall of a rising arc.
        /// </summary>
        private bool launched = false;

        /// <summary>
        /// Constructs the player.
        /// </summary>
        public Player()
            : base()
        {
            // The box is 16 wide and 24 tall and starts above the top of the screen.
            x = 8;
            y = -40;
            w = 16;
            h = 24;
            z = 0.6f;

            cel = 70;

            teleport = new Animation("Player Teleport") { fps = 30, looping = false };
            animation = "Player Idle";

            texture = Data.munter;
        }

        /// <summary>
        /// Executes frame logic.
        /// </summary>
        /// <param name="d">The time since the last frame.</param>
        public override void Update(double d)
        {
            pushing = false;
            // True when input pushes the same way the player is already moving.
            hardpush = (xv < 0 && GameControls.Left) || (xv > 0 && GameControls.Right);
            base.Update(d);
            // A positive pushtimer counts seconds of pushing and a negative one counts seconds not
            // pushing; a change of state first resets it to 0 or to d. Only pushing set during
            // base.Update counts, since the flag is cleared just before it.
            if (!pushing)
                pushtimer = pushtimer > 0 ? 0 : pushtimer - d;
            else
                pushtimer = pushtimer < 0 ? d : pushtimer + d;
            Controls(d);
            // Keeps the push animation for 0.1 seconds after pushing stops while a direction is
            // held; Animations is skipped then, so flip is not updated either.
            if (!(animation.name == "Player Push" && pushtimer > -0.1 && (GameControls.Left || GameControls.Right)))
                Animations(d);

            // Wear off the drop-through distance while falling
            if (yv > 0)
                downjump = System.Math.Max(0, downjump - (yv * d));

            // Thud!
            if (floor && !wasFloor && yv > 4 && !onBouncyFloor)
                Sound.Play("player land");

            if (roof && !wasRoof)
                Sound.Play("thump");

            // Stored so the next frame can detect the first frame of landing or of hitting a
            // ceiling.
            wasFloor = floor;
            wasRoof = roof;

            // Advanced every frame; Draw shows this effect instead of the sprite until it
            // finishes.
            teleport.Update(d);
        }

        /// <summary>
        /// Kills the object.
        /// </summary>
        public override bool Destroy()
        {
            // The effect is placed at x + 8, y + 12, the middle of the 16 by 24 box.
            kill = true;
            Sound.Play("teleport out");
            level.Add(new Explosion("Player Die") { x = this.x + 8, y = this.y + 12 });
            return true;
        }

        /// <summary>
        /// Determines whether it blocks the other object.
        /// </summary>
        /// <param name="other">The other object.</param>
        /// <returns>Whether it blocks it.</returns>
        public override bool Blocks(MovingEntity other)
        {
            // A Mover blocks only when it is stuck to something other than Spikes. A Lifter blocks
            // when it is stuck, or when its top lies between y + h - 1 and y + h + 2; for y = 100
            // and h = 24 that is 123 to 126.
            return (!(other is Mover) || (other.stuck != null && !(other.stuck is Spikes))) && (!(other is Lifter) || other.stuck != null || (!(other.y < y + h - 1) && !(other.y > y + h + 2)));
        }

        /// <summary>
        /// Probes 1-pixel strips under the feet shifted 8 pixels left and right among the first
        /// nearCount entries of near. It returns true when goo lies under one side and the other
        /// side is not a solid without goo; for example, goo on the left with a plain blocking
        /// entity on the right gives false.
        /// </summary>
        private bool IsStuck()
        {
            bool rightSolid = false;
            bool leftSolid = false;
            bool rightGoo = false;
            bool leftGoo = false;
            for (int i = 0; i < nearCount; i++)
            {
                Entity entity = near[i];
                if (!leftGoo && entity.Overlaps(x - 8, y + h, w, 1))
                {
                    if (entity is Goo)
                        leftGoo = true;
                    else if (entity.Blocks(this))
                        leftSolid = true;
                }
                if (!rightGoo && entity.Overlaps(x + 8, y + h, w, 1))
                {
                    if (entity is Goo)
                        rightGoo = true;
                    else if (entity.Blocks(this))
                        rightSolid = true;
                }
            }
            if (leftGoo && !(rightSolid && !rightGoo))
                return true;
            else if (rightGoo)
                return !leftSolid ? true : leftGoo;
            else
                return false;
        }

        /// <summary>
        /// Controls movement.
        /// </summary>
        private void Controls(double delta)
        {
            // Ground values are higher than air values; while iced or wasIced they drop to 80 and
            // 200.
            double generalAcceleration = floor ? 3200 : 1600;
            double directionalAcceleration = floor ? 3200 : 2400;
            double maxSpeed = 160;

            // Reset to 0 on any floor frame, otherwise it grows by delta.
            lastFloor = floor ? 0 : lastFloor + delta;

            bool stuck = IsStuck();

            if (iced)
            {
                wasIced = true;
                directionalAcceleration = 200;
            }
            if (wasIced)
            {
                generalAcceleration = 80;
                directionalAcceleration = 200;
            }
            // wasIced keeps the slippery values after leaving ice until the player stands on a
            // floor that is not iced.
            if (!iced && floor)
                wasIced = false;

            // Controller/keyboard input.
            if (GameControls.Left && !GameControls.Right)
                xv -= delta * directionalAcceleration;
            else if (GameControls.Right && !GameControls.Left)
                xv += delta * directionalAcceleration;
            else if (!iced) // Slide!
                xv = xv.To(0, delta * generalAcceleration);

            // Mall Jump (tm)
            if (!sprung && !stuck && !wasStuck && !jumped && GameControls.Jump && lastFloor < 0.08)
            {
                // Holding down falls off platforms
                if (GameControls.Down)
                    downjump = 8;
                else
                {
                    // Negative yv moves up, since y grows down the screen.
                    yv = -440;
                    Sound.Play("jump");
                }
                jumped = true;
            }

            // Both tests run each frame, so a stuck frame sets wasStuck even if it was just
            // cleared.
            if (lastFloor > 0.1 || (floor && !stuck))
                wasStuck = false;
            if (stuck)
                wasStuck = true;

            // Releasing Jump rearms the next jump.
            if (!GameControls.Jump)
                jumped = false;

            // Jump button modulation
            if (yv < 0 && ((!GameControls.Jump && !sprung) || roof))
                yv += 4000 * delta;
            // Once the player stops rising, a spring no longer shields the jump from the release
            // slowdown.
            if (yv >= 0)
                sprung = false;

            if (yv < 0)
                launched = true;
            if (floor)
                launched = false;

            // Cap the speed.
            if (xv > maxSpeed)
                xv = maxSpeed;
            // Horizontal speed is capped at 160 after input and jump handling.
            if (xv < -maxSpeed)
                xv = -maxSpeed;

            punchCooler = System.Math.Max(0, punchCooler - delta);
            // A punch starts only when the cooldown has run out and AttackTime equals 1.
            if (punchCooler <= 0 && GameControls.AttackTime == 1)
                Punch();
            if (Punching)
            {
                // While punching the player nearly hangs in place: xv stays within ±24 and yv
                // within -160 (or -1200 if sprung) to 8.
                xv = xv.Clamp(-24, 24);
                yv = yv.Clamp(sprung ? -1200 : -160, 8);
            }
        }

        /// <summary>
        /// Punch!
        /// </summary>
        private void Punch()
        {
            Sound.Play("fist swing");
            animation.Start(floor ? "Player Punch" : "Player Air Punch", 15);
            // This also sets the 0.2-second Punching window.
            punchCooler = 0.24;

            bool hit = false;
            for (int i = 0; i < nearCount; i++)
            {
                Entity entity = near[i];
                // The hit box is 14 by 12, starting 6 pixels below the top: from x - 14 to x when
                // facing left, or from x + w to x + w + 14 when facing right.
                if (entity != this && entity.Overlaps(x + (flip ? -14 : w), y + 6, 14, 12))
                {
                    entity.Punched();
                    hit = true;
                }
            }

            // On the final level, a punch with y at most 112 also counts as a hit when x is
            // between 152 and 216 facing right, or between 192 and 256 facing left.
            if (Game.IsFinalLevel && y <= 7 * 16)
            {
                if ((!flip && x > 19 * 8 && x < 27 * 8) || (flip && x < 32 * 8 && x > 24 * 8))
                {
                    hit = true;
                    Game.ComputerPunched();
                }
            }

            if (hit)
            {
                Sound.Play("fist impact");
                // Placed at x + 16 when facing right and at x when facing left, mirrored to match
                // the player.
                level.Add(new Explosion("Punch Effect") { x = x + (flip ? 0 : 16), y = y + 8, flip = this.flip, fps = 30 });
            }
        }

        /// <summary>
        /// Gets crushed!
        /// </summary>
        /// <param name="crusher">The crusher.</param>
        public void Crush(MovingEntity crusher)
        {
            // Left
            if (x > crusher.x + 20)
                Move(crusher.x + crusher.w + 2 - x, 0);
            // Right
            else if (x + w < crusher.x + 12)
                Move(crusher.x - (x + w + 2), 0);
            // The player is pushed 2 pixels clear of whichever side of the crusher it is on, and
            // dies only if it then touches both floor and ceiling.
            xv = 0;
            if (floor && roof)
                Destroy();
        }

        /// <summary>
        /// Determines which animation to play.
        /// </summary>
        /// <param name="delta">The frame offset.</param>
        private void Animations(double delta)
        {
            // Facing changes only when exactly one direction is held.
            if (GameControls.Left && !GameControls.Right)
                flip = true;
            if (GameControls.Right && !GameControls.Left)
                flip = false;

            // A punch animation plays to the end before any other animation can replace it.
            if (animation.name == "Player Punch" || animation.name == "Player Air Punch")
                if (!animation.finished)
                    return;
            if (!floor)
                animation.Play(yv < 0 || launched ? "Player Jump" : "Player Fall", 15);
            else if (GameControls.Left && !GameControls.Right || GameControls.Right && !GameControls.Left)
                animation.Loop(floor && ((leftwall && flip) || (rightwall && !flip)) ? "Player Push" : "Player Run", 15);
            else
                animation.Loop("Player Idle", 15);
        }

        /// <summary>
        /// Draws the player and caption.
        /// </summary>
        public override void Draw()
        {
            if (teleport.finished)
            {
                // Frames are 48 pixels square, laid out row by row; a 480-pixel-wide sheet gives
                // 10 columns, so cel 23 is column 3, row 2.
                int columns = texture.Width / 48;
                Renderer.SpriteBatch.Draw(texture, new Rectangle((int)x - level.camera - 16, (int)y - 16, 48, 48), new Rectangle((animation.cel % columns) * 48, (animation.cel / columns) * 48, 48, 48), Color.White, 0f, Vector2.Zero, flip ? SpriteEffects.FlipHorizontally : SpriteEffects.None, z);
            }
            else
            {
                Renderer.SpriteBatch.Draw(Data.explosions, new Rectangle((int)x - level.camera - 24, (int)y - 24, 64, 64), new Rectangle((teleport.cel % 8) * 64, (teleport.cel / 8) * 64, 64, 64), Color.White, 0f, Vector2.Zero, flip ? SpriteEffects.FlipHorizontally : SpriteEffects.None, z);
            }

            // Above the screen, a marker from the sheet at (0, 288) is drawn at -32 - y, so y =
            // -40 puts it at 8 and a higher player pushes it lower.
            if (y < -16)
                Renderer.SpriteBatch.Draw(texture, new Rectangle((int)x - level.camera - 16, -32 - (int)y, 48, 48), new Rectangle(0, 288, 48, 48), Color.White, 0f, Vector2.Zero, SpriteEffects.None, z);

            // Show advanced debug output.
            if (Core.Debug)
            {
                // Green marks the collision box; red marks a box on the side the player faces.
                Renderer.ColorBox((int)x - level.camera, (int)y, w, h, new Color(0, 1, 0, 0.9f));
                Renderer.ColorBox((int)x - level.camera + (flip ? -12 : 16), (int)y + 4, 12, 16, new Color(1, 0, 0, 0.9f));
            }
        }
    }
}
