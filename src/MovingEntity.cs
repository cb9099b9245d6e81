/*
 * Base physics for entities that move among the level's spatial buckets. Each Update refreshes the
 * near list from the bucket at x. For pushable types it then detects ice and applies friction and
 * gravity. Next it resolves ice bounces and calls Move. Move steps horizontally then vertically
 * against blocking neighbours, recomputes contacts in FindSides, and carries any attached stuck
 * entity. Sideways moves drag unsupported pushables riding on top. Downward moves fill a static
 * topStack through GetTopStack, which MoveY and Move's snap then read.
 */
using System;

namespace SmashBox {
  public class MovingEntity : Entity {
    public bool floor = true;
    public double xv, yv;
    public double xt, yt;
    public bool roof, leftwall, rightwall;
    public bool iced, wasIced;

    protected bool onBouncyFloor;
    public Entity stuck;
    private bool findStucks;

    protected int nearCount;
    protected Entity[] near;
    public Entity pusher;

    /// <summary>
    /// Shared by every instance; MoveY refills or zeroes it and Move's snap reads it, so it always
    /// reflects the last entity to move across a pixel.
    /// </summary>
    private static int tsCount = 0;
    private static MovingEntity[] topStack;

    public override void Update(double d) {
      base.Update(d);

      level.GetBucket((int)x, ref nearCount, ref near);


      if (this is IPushable) {
        iced = false;
        for (int i = 0; i < nearCount; i++) {
          Entity e = near[i];
          if (e is Ice && e.Overlaps(x, y + h, w, 3))
            iced = true;
        }
      }


      // The step passed to To is 3200*d on a floor or 1600*d in the air, e.g. about 53 or 27 at
      // 1/60 s; iced entities skip it.
      if (!(this is Player) && this is IPushable && !iced)
        xv = xv.To(0, (floor ? 3200 : 1600) * d);

      // Gravity adds 1260 per second squared; on a floor, downward speed is zeroed while upward
      // speed is kept, and fall speed caps at 420.
      if (this is IPushable) {
        yv += d * 1260;
        if (floor) yv = Math.Min(yv, 0);
        if (yv > 420) yv = 420;
      }


      if (!(this is Player) || !(this as Player).hardpush) {
        // On ice, moving into a wall splits 20% of both speeds between the touching pair, e.g. 100
        // and 50 give 30 each, pushed apart unless walled behind; a non-moving blocker just stops
        // xv.
        if (iced) {
          if ((xv > 0 && rightwall || xv < 0 && leftwall))
            for (int i = 0; i < nearCount; i++) {
              Entity e = near[i];
              if (e != this) {
                if (xv > 0 && e.Overlaps(x + w, y, 1, h) || xv < 0 && (e.Overlaps(x - 1, y, 1, h))) {
                  if (e is MovingEntity) {
                    MovingEntity m = e as MovingEntity;
                    double xvo = ((xv < 0 ? xv * -1 : xv) + (m.xv < 0 ? m.xv * -1 : m.xv)) * 0.2;

                    if (x < e.x && !leftwall || x > e.x && !rightwall)
                      xv = x < e.x ? -xvo : xvo;

                    if (x < e.x && !m.rightwall || x > e.x && !m.leftwall)
                      m.xv = x < e.x ? xvo : -xvo;
                  } else xv = 0;
                }
              }
            }
        }
      }

      Move(xv * d, yv * d);

      CheckStucks();

      // The entity may overhang each level edge by at most 8 pixels.
      if (x < -8)
        x = -8;
      if (x + w - 8 > level.width)
        x = level.width - (w - 8);
    }

    public bool Move(double xt, double yt) {
      // A non-Spikes stuck entity travels as part of this body: height grows upward by its height,
      // it is parked at y -1024 so it cannot block, then size and position are restored.
      if (stuck == null || stuck is Spikes) {
        if (xt != 0)
          MoveX(xt);
        if (yt != 0)
          MoveY(yt);
      }
      else {
        int _h = h;

        this.y -= stuck.h;
        h = stuck.h + h;

        stuck.y = -1024;

        if (xt != 0)
          MoveX(xt);
        if (yt != 0)
          MoveY(yt);

        this.y += stuck.h;
        h = _h;
      }



      // An unsupported airborne entity snaps to the nearest multiple of 8, e.g. x 21 gives ox 5,
      // adjusted to -3, so x becomes 24; it is skipped if a non-terrain entity would overlap, and
      // riders shift too.
      if (!(this is Player) && !floor && !(this is Mover) && !(this is Lifter)) {
        bool stand = false;
        for (int i = 0; i < nearCount; i++) {
          Entity e = near[i];
          if (e != null)
            if (e.Blocks(this)) {
              if (e is MovingEntity && e.Overlaps(x, y + h, w, 1) || e.Overlaps(x + 2, y + h, w - 4, 1))
                stand = true;
            }
        }

        if (!stand) {
          int ox = (int)this.x % 8;
          if (ox > 4) ox -= 8;

          bool test = false;
          for (int i = 0; i < nearCount; i++) {
            Entity e = near[i];
            if (e != null && e != this && !(e is Terrain))
              if (e.Overlaps((int)x - ox, y, w, h))
                test = true;
          }

          if (!test) {
            x = (int)x - ox;
            iced = false;
            xv = 0;
            for (int i = 0; i < tsCount; i++)
              topStack[i].x = (int)topStack[i].x - ox;
          }
        }
      }


      // Contacts are recomputed after every move; the return value is false on every path.
      FindSides();

      CheckStucks();

      return false;
    }

    public void MoveX(double dist) {
      // Moves that stay inside the same whole pixel skip collision, e.g. x 10.2 plus 0.5.
      if ((int)(x + dist) == (int)x) {
        x += dist;
        return;
      }

      double newX = dist;

      for (int i = 0; i < nearCount; i++) {
        Entity e = near[i];
        if (e != null && e != this)
          if (e.Blocks(this, dist > 0 ? 1 : -1, 0))
            if (e.Overlaps(x + dist, y, w, h)) {
              // A hard-pushing player on the floor sets pushing against a grounded pushable and,
              // once pushtimer reaches 0.16, pushes it by 70% of the move.
              if (this is Player && (this as Player).hardpush && floor && e is IPushable && (e as MovingEntity).floor) {
                (this as Player).pushing = true;
                if ((this as Player).pushtimer >= 0.16)
                  (e as IPushable).Push(dist * 0.7, 0, this);
              }

              // Shortens the step to stop flush against the nearest blocker in the move direction.
              newX = dist > 0 ? Math.Min(newX, e.x - (x + w)) : Math.Max(newX, e.x + e.w - x);
            }
      }

      double oldX = x;
      x += newX;

      int distX = (int)x - (int)oldX;

      // Only the whole-pixel change is passed on; riders on top follow unless something
      // non-terrain supports them in a strip inset 12 pixels from each side.
      if (!(this is Player) && distX != 0)
        for (int i = 0; i < nearCount; i++) {
          Entity e = near[i];
          if (e != this && e is IPushable && (int)(e.y + e.h) <= (int)y && e.Overlaps(x, y - 1, w, 1)) {
            bool drag = false;
            for (int j = 0; j < nearCount; j++) {
              Entity check = near[j];
              if (check != this && !(check is Terrain))
                if (check.Overlaps(e.x + 12, e.y + e.h + 1, e.w - 24, 1)) {
                  drag = true; break;
                }
            }
            if (!drag) (e as MovingEntity).Move(distX, 0);
          }
        }
    }
    public void MoveY(double dist) {
      if ((int)(y + dist) == (int)y) {
        y += dist;
        return;
      }

      // Caps descent so the bottom never passes y 224, where FindSides sets floor; e.g. a bottom
      // at 220 moving 10 is cut to 4.
      double blocknext = y + dist + h - 224;
      dist -= blocknext > 0 ? blocknext : 0;

      // Only downward moves gather the riders above; an upward crossing empties topStack so Move's
      // snap shifts nothing.
      if (dist > 0)
        GetTopStack();
      else tsCount = 0;

      double newY = dist;

      for (int i = 0; i < nearCount; i++) {
        Entity e = near[i];
        if (e != this && e != stuck)
          if (e.Blocks(this, 0, dist > 0 ? 1 : -1))
            if (e.Overlaps(x, y + dist, w, h)) {
              // A non-player rising into a pushable pushes it upward and cancels its fall speed.
              if (!(this is Player) && dist < 0 && e is IPushable) {
                (e as IPushable).Push(0, dist, this);
                if ((e as MovingEntity).yv > 0)
                  (e as MovingEntity).yv = 0;
              }

              newY = dist > 0 ? Math.Min(newY, e.y - (y + h)) : Math.Max(newY, e.y + e.h - y);
            }
      }

      y += newY;

      // Riders this entity blocks are dragged down by the actual distance plus one pixel, keeping
      // them in contact.
      if (!(this is Player) && dist > 0)
        for (int i = 0; i < tsCount; i++) {
          if (Blocks(topStack[i]))
            topStack[i].Move(0, newY + 1);
        }
    }

    /// <summary>
    /// Refuses while airborne and refuses sideways pushes from non-players; afterwards a grounded
    /// non-player keeps at least half the pusher's speed in the pusher's direction.
    /// </summary>
    public bool Push(double x, double y, MovingEntity pusher) {
      if (!floor || !(pusher is Player) && x != 0)
        return false;

      this.pusher = pusher;

      this.Move(x, y);

      if (!(this is Player) && floor)
        xv = pusher.xv > 0 ? Math.Max(xv, (pusher.xv / 2)) : Math.Min(xv, (pusher.xv / 2));

      this.pusher = null;
      return false;
    }

    /// <summary>
    /// Only the first floor contact counts, and a falling non-Lifter does not; Jelly or Spring sets
    /// onBouncyFloor, and landing on a grounded Player crushes it.
    /// </summary>
    protected void FindSides() {
      bool foundBounce = false;
      onBouncyFloor = false;
      floor = roof = leftwall = rightwall = false;

      for (int i = 0; i < nearCount; i++) {
        Entity e = near[i];
        if (e != this) if (e != null) {
            if (!floor)
              if (e.Blocks(this, 0, 1))
                if (e.Overlaps(x, y + h, w, 1))
                  if (e is Lifter || !(e is MovingEntity) || (e as MovingEntity).yv <= 0) {
                    if ((e is Jelly || e is Spring) && !foundBounce)
                      onBouncyFloor = true;
                    else {
                      onBouncyFloor = false;
                      foundBounce = true;
                    }
                    floor = true;
                    if (e is Player)
                      if ((e as Player).floor)
                        if (this != null)
                          (e as Player).Crush(this);
                  }

            if (!roof)
              if (e.Blocks(this, 0, -1))
                if (e.Overlaps(x, y - 1, w, 1))
                  roof = true;

            if (!leftwall)
              if (e.Blocks(this, 1, 0))
                if (e.Overlaps(x - 1, y, 1, h))
                  leftwall = true;

            if (!rightwall)
              if (e.Blocks(this, -1, 0))
                if (e.Overlaps(x + w, y, 1, h))
                  rightwall = true;
          }
      }

      // The bottom line at 224 is always floor, and a grounded y is truncated to a whole pixel.
      if (y + h >= 224)
        floor = true;

      if (floor)
        y = (int)y;
    }

    /// <summary>
    /// The search for a Button, Jelly, Spikes or Spring within 2 pixels above runs once per entity;
    /// the found entity is then pinned on top every call until killed.
    /// </summary>
    private void CheckStucks() {
      if (!findStucks) {
        for (int i = 0; i < nearCount; i++) {
          Entity e = near[i];
          if (e != this)
            if (e is Button || e is Jelly || e is Spikes || e is Spring)
              if ((int)(e.y + e.h) >= (int)y - 2 && e.y < y)
                if (e.x >= x - 2 && e.x <= x + 2) {
                  stuck = e;
                  break;
                }
        }

        if (stuck != null && stuck is Spikes)
          (stuck as Spikes).moving = true;

        findStucks = true;
      }

      if (stuck != null) {
        stuck.x = x;
        stuck.y = y - stuck.h;

        if (stuck.kill) stuck = null;
      }
    }

    /// <summary>
    /// Climbs through the first non-terrain entity in the 2-pixel strip above each link, stopping
    /// at nothing or at a non-moving entity; the array holds 32 riders.
    /// </summary>
    private void GetTopStack() {
      if (topStack == null)
        topStack = new MovingEntity[32];

      tsCount = 0;

      MovingEntity stack = this;
      do {
        Entity next = null;

        for (int i = 0; i < nearCount; i++) {
          Entity e = near[i];
          if (e != null && e != this && !(e is Terrain))
            if (e.Overlaps(stack.x, stack.y - 2, stack.w, 2)) {
              next = e;
              break;
            }
        }

        if (next is MovingEntity) {
          topStack[tsCount++] = next as MovingEntity;
          stack = next as MovingEntity;
        }

        if (next == null || !(next is MovingEntity)) stack = null;
      }
      while (stack != null);
    }
  }
}
