/*
 * Box that takes two punches: the first switches it to cel 2 with a small gib burst, the second,
 * or any direct Destroy call, removes it with a larger burst.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace SmashBox
{
    public class ToughBox : Entity
    {
        public ToughBox()
        {
            cel = 1;
            texture = Data.boxes;
        }

        bool hit = false;

        public override void Update(double delta)
        {
            base.Update(delta);
            // cel is recomputed from hit on each update.
            cel = hit ? 2 : 1;
        }

        public override bool Destroy()
        {
            Sound.Play("boxbreak");
            kill = true;
            level.Gib(x, y, 24, GibType.Toughbox);
            return true;
        }

        public override void Punched()
        {
            if (hit)
                Destroy();
            else
            {
                hit = true;
                Sound.Play("boxhit");
                level.Gib(x, y, 4, GibType.Toughbox);
            }
        }
    }
}
