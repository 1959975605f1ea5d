namespace Lorderix.Tutorials
{
    /// <summary>
    /// Direction the tutorial arrow points to.
    /// </summary>
    public enum TutorialArrowType
    {
        UP,
        DOWN,
        RIGHT,
        LEFT,
        UP_RIGHT_OBLIQUE,
        UP_LEFT_OBLIQUE,
        DOWN_RIGHT_OBLIQUE,
        DOWN_LEFT_OBLIQUE,
    }
}
