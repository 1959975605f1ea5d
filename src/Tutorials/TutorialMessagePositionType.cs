namespace Lorderix.Tutorials
{
    /// <summary>
    /// Where the tutorial message window stands on the screen.
    /// </summary>
    public enum TutorialMessagePositionType
    {
        UP,
        CENTER,
        DOWN,
    }
}
