namespace Lorderix.StoryIndices
{
    /// <summary>
    /// Category of the story top screen. Main and Sub equal StoryType.Main and Sub, since StoryIndexController casts one to the other.
    /// </summary>
    public enum TopCategory
    {
        Main = 1,
        Sub = 2,
        Character = 3,
    }
}
