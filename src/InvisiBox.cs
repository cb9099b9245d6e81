/*
 * A breakable box that shows itself only while the player is near it, playing an appear or
 * disappear animation, and breaks into gibs when punched or destroyed.
 */
using System;

namespace SmashBox
{
    public class InvisiBox : Entity
    {
        bool visible;

        public InvisiBox()
        {
            cel = 12;
            this.texture = Data.boxes;
            this.animation = "InvisiBox Disappear";
            animation.looping = false;
            animation.fps = 9000;
            animation.Update(1);
        }

        public override void Update(double d)
        {
            base.Update(d);

            // The 128-pixel square starts 48 pixels above and left of the box, so around a
            // 32-pixel box it reaches 48 pixels past each side.
            visible = level.Player.Overlaps(x - 48, y - 48, 128, 128);

            if (visible)
                animation.Loop("InvisiBox Appear", 60);
            else
                animation.Play("InvisiBox Disappear", 60);
        }
        public override void Draw()
        {
            // Keeps drawing until the disappear animation has finished.
            if (visible || !animation.finished)
                base.Draw();
        }
        public override void DrawEdit()
        {
            // The editor always shows cel 12, whether the box is visible or not.
            Renderer.DrawCel(Data.boxes, (int)x - level.camera, (int)y, 12, this.z);
        }
        public override void Punched()
        {
            Destroy();
        }
        public override bool Destroy()
        {
            Sound.Play("boxbreak");
            kill = true;
            level.Gib(x, y, 24, GibType.Toughbox);
            return true;
        }
    }
}
