using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace SmashBox
{
    /// <summary>
    /// A menu stamp for selecting a number.
    /// </summary>
    public class SliderStamp : Stamp
    {
        /// <summary>
        /// The name of the option.
        /// </summary>
        public string name = "";

        private double fadeStep;
        private double alpha = 0.5;

        private Vector2 boxSize = Vector2.Zero;

        /// <summary>
        /// The current value from 0-1
        /// </summary>
        public double value = -1;

        /// <summary>
        /// Constructs a stamp.
        /// </summary>
        public SliderStamp()
        {
            normalSize = new Vector2(DefaultWidth, 16);
            expandedSize = new Vector2(DefaultWidth, 32);
        }

        /// <summary>
        /// Executes frame logic.
        /// </summary>
        /// <param name="d">The time since the last update.</param>
        public override void Update(double d)
        {
            // Reloaded every frame, so the controller's stored option is the source of truth, not
            // this field.
            value = (double)menu.controller.Option(name);
            // fadeStep eases toward 1 while highlit and toward 0 otherwise, taking about a third
            // of a second either way.
            fadeStep = Extensions.To(fadeStep, Highlit ? 1 : 0, d * 3);
            alpha = Extensions.EasedOut(0.8, fadeStep);
            boxSize = new Vector2(Extensions.EasedOut(DefaultWidth, fadeStep), Size.Y);

            base.Update(d);
        }

        /// <summary>
        /// Renders it.
        /// </summary>
        public override void Draw()
        {
            Renderer.ColorBox((int)position.X, (int)position.Y, (int)boxSize.X, (int)boxSize.Y, new Color(0, 0, 0, (float)alpha), 0.8f);
            // Ends the batch so the text is drawn over the box.
            Renderer.EndBatch();
            Data.fontSmall.Draw(name, (int)position.X - 2, (int)position.Y + 4, Font.headcolor);
            if (Highlit)
            {
                Renderer.ColorBox((int)position.X + 4, (int)position.Y + 24, (int)boxSize.X - 8, 1, Font.textcolor, 0.88f);
                // The knob travels across boxSize.X - 9 pixels; at full width 176 and value 0.5 it
                // sits 83 pixels in from the left edge plus 3.
                Renderer.ColorBox((int)position.X + 3 + (int)(value * (((int)boxSize.X) - 9)), (int)position.Y + 22, 3, 5, Font.accentcolor, 0.89f);
            }
            Renderer.EndBatch();
        }

        /// <summary>
        /// Respond to input.
        /// </summary>
        /// <param name="left">Left.</param>
        /// <param name="right">Right.</param>
        public override void Input(bool left, bool right, double d)
        {
            // Holding a direction moves the value by d per second, so a full sweep from 0 to 1
            // takes one second.
            value += left ? -d : right ? d : 0;
            value = Extensions.Clamp(value, 0, 1);
            menu.controller.Option(name, value);
        }
    }
}
