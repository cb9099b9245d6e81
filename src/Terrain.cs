/*
 * Non-blocking decoration that binds to a non-excluded entity found within 3 pixels and follows it
 * when drawn. It kills itself if none is found on its first update or when its host dies. It
 * destroys itself once a MiteBox or RotBox host starts crumbling.
 */
namespace SmashBox {
  public class Terrain : Entity {
    private Entity attach;

    public override bool Blocks(MovingEntity other) { return false; }

    public override void Update(double d) {
      base.Update(d);

      if (attach == null) {
        int count = 0;
        Entity[] near = null;
        level.GetBucket((int)x, ref count, ref near);
        for (int i = 0; i < count; i++) {
          Entity e = near[i];
          if (e != this && !(e is Terrain) && !(e is Button) && !(e is Plug) && !(e is Spikes) && !(e is Player))
            if (e.x >= x - 3 && e.x <= x + 3 && e.y >= y - 3 && e.y <= y + 3)
              attach = e;
        }
      }

      if (attach == null || attach.kill) {
        kill = true;
        return;
      }

      if (attach is MiteBox && (attach as MiteBox).crumbling || attach is RotBox && (attach as RotBox).crumbling)
        Destroy();
    }


    public override void Draw() {
      if (attach != null) {
        x = attach.x;
        y = attach.y;
      }

      base.Draw();
    }
  }
}
