namespace SmashBox
{
    /// <summary>
    /// A pad like Jelly that, while its trigger is powered, launches the player who lands on it
    /// higher than Jelly does. Unpowered it is a plain pad.
    /// </summary>
    public class Spring : Entity
    {
        public Spring()
        {
            h = 16;
            z = 0.4f;
            cel = 104;
            offset = 16;
            texture = Data.items;
            animation = "Spring Unpowered";
        }

        public override void Update(double d)
        {
            base.Update(d);
            bool powered = level.powers.Contains(trigger);
            int count = 0;
            Entity[] bucket = null;
            level.GetBucket((int)x, ref count, ref bucket);

            // Breaks apart when nothing holds it up above y 224, as Jelly does.
            bool supported = y + h >= 224;
            for (int i = 0; i < count; i++)
                if (bucket[i].Overlaps(x, y + h, w, 1))
                    supported = true;
            if (!supported)
            {
                kill = true;
                level.Gib(x, y, 24, GibType.Metal);
                return;
            }

            Player player = level.Player;
            if (powered && Overlaps(player.x, player.y + player.h, player.w, 2))
            {
                player.sprung = true;
                // Holding jump launches higher still.
                player.yv = GameControls.Jump ? -800 : -680;
                Sound.Play("large bounce");
                animation.Start("Spring Bounce", 24);
            }
            if (animation.name != "Spring Bounce" || animation.finished)
                animation.Loop(powered ? "Spring Idle" : "Spring Unpowered", 15);
        }
    }
}
