namespace Lorderix.Live2d
{
    /// <summary>
    /// Priority of a motion request; a motion starts only over one of the same or lower priority, and Force always starts.
    /// </summary>
    public enum MotionPriority
    {
        Idle = 1,
        Normal = 2,
        Force = 3,
    }
}
