namespace Lorderix.SpriteStudio
{
    /// <summary>
    /// How AnimationPlayer moves on from a scene. Time: when the motion ends or on a tap. Tap: the motion loops until a tap.
    /// TapWithStopping: the motion plays once and waits for a tap. UnskippableTime: when the motion ends, taps ignored.
    /// Action: used for the high-rarity card appearance; AnimationPlayer plays it as it plays Tap.
    /// </summary>
    public enum WaitType
    {
        Time,
        Tap,
        TapWithStopping,
        UnskippableTime,
        Action,
    }
}
