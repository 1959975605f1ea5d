namespace Lorderix.Tutorials
{
    /// <summary>
    /// Face of the guide character beside a tutorial message; DEFAULT shows no face.
    /// </summary>
    public enum TutorialMessageCharacterExpressionType
    {
        DEFAULT,
        JOY,
        VERY_JOY,
        SAD,
        SERIOUS,
        SURPRISE,
        SHY,
    }
}
