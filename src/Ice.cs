/*
 * Terrain whose Destroy scatters six ice gibs across x+8 to x+23 and y+4 to y+11, then runs the
 * base Destroy.
 */
namespace SmashBox {
  public class Ice : Terrain {
    public override bool Destroy() {
      for (int i = 0; i < 6; i++)
        level.Add(new Gib(GibType.Ice) { x = x + 8 + Core.random.Next(16), y = y + 4 + Core.random.Next(8) });

      return base.Destroy();
    }

    public Ice() {
      h = 16; z = 0.55f;
      cel = 32;
      texture = Data.items;
      animation = "Ice Idle";
    }
  }
}
