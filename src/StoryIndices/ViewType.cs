namespace Lorderix.StoryIndices
{
    /// <summary>
    /// Which list the story index screen restores; stored as the int "view_type_id".
    /// </summary>
    public enum ViewType
    {
        StoryList = 0,
        StoryTypeList = 1,
        CharacterStoryList = 2,
    }
}
