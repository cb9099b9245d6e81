using System.Linq;
using SmashBox;

namespace SmashBox.Tests
{
    /// <summary>
    /// Holds the game's controls as a player would and steps a level the way Game.Update does.
    /// </summary>
    static class Play
    {
        public const double Frame = 1 / 60.0;

        public static Level Level(params Entity[] entities)
        {
            Level level = new Level() { width = 848 };
            level.Add(new Player() { x = 16, y = 200 });
            foreach (Entity e in entities)
                level.Add(e);
            return level;
        }

        public static void Press(bool right = false, bool jump = false, bool attack = false, bool left = false, bool down = false)
        {
            GameControls.Right = right;
            GameControls.Left = left;
            GameControls.Down = down;
            GameControls.Jump = jump;
            GameControls.JumpTime = jump ? GameControls.JumpTime + 1 : 0;
            GameControls.Attack = attack;
            GameControls.AttackTime = attack ? GameControls.AttackTime + 1 : 0;
        }

        public static void Run(Level level, double seconds)
        {
            for (int i = 0; i < seconds * 60; i++)
            {
                level.Update(Frame);
                Sound.UpdateAll(Frame);
            }
        }

        /// <summary>
        /// One punch: the attack control goes down for a frame, then the level runs on released.
        /// </summary>
        public static void Punch(Level level, double seconds = 0.3)
        {
            Press(attack: true);
            Run(level, Frame);
            Press();
            Run(level, seconds);
        }

        public static bool Has<T>(Level level)
        {
            return level.entities.Any(e => e is T);
        }
    }
}
