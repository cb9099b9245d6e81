/*
 * Base particle moved each update by simple integration: gravity changes vertical speed, t changes
 * angle a, and speeds move the position.
 */
namespace SmashBox
{
    public class Particle
    {
        public bool kill;
        public int fps = 20;
        public Level level;

        public double x, y;
        public double h, v;
        public double g;
        public double a, t;

        public bool flip;

        public virtual void Update(double d)
        {
            v += g * d;
            a += t * d;
            x += h * d;
            y += v * d;
        }
        public virtual void Draw() { }
    }
}
