namespace SmashBox
{
    /// <summary>
    /// Something that can be pushed by a moving entity.
    /// </summary>

    public interface IPushable
    {
        /// <summary>
        /// Returns true if successful, false if the attempt to push it did nothing.
        /// </summary>

        bool Push(double x, double y, MovingEntity pusher);
    }

    /// <summary>
    /// The kinds of debris left behind when something breaks.
    /// </summary>

    public enum GibType
    {
        /// <summary>
        /// Listed in the order the values are declared, so each member's underlying integer follows
        /// from its position.
        /// </summary>
        Wood,
        Metal,
        Jelly,
        Glass,
        Box,
        Toughbox,
        Boombox,
        Ice
    }
}
