/*
 * A pushable box that loops its powered animation while a Plug lies within 16 pixels of it on both
 * axes.
 */
namespace SmashBox {
  public class Battery : MovingEntity, IPushable {
    private bool powered;

    public Battery() {
      cel = 14;
      texture = Data.boxes;
      animation = new Animation("Battery Idle");
    }

    public override void Punched() {}

    public override void Update(double d) {
      base.Update(d);

      // Uses the previous update's result, because powered is cleared and rescanned only after
      // this call.
      animation.Loop(powered ? "Battery Powered" : "Battery Idle");

      powered = false;

      int count = 0;
      Entity[] near = null;
      level.GetBucket((int)x, ref count, ref near);
      for (int i = 0; i < count; i++) {
        Entity e = near[i];
        if (e is Plug && e.x >= x - 16 && e.x <= x + 16 && e.y >= y - 16 && e.y <= y + 16)
          powered = true;
      }
    }
  }
}
