namespace SmashBox
{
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
