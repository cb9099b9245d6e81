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
}
