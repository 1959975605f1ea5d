namespace Lorderix
{
    /// <summary>
    /// Kind of story, cast from type ids; StoryController's default story_type_id is 1.
    /// Main and Sub equal StoryIndices.TopCategory.Main and Sub, which StoryIndexController casts to this type.
    /// </summary>
    public enum StoryType
    {
        Main = 1,
        Sub = 2,
        Love = 3,
        Other = 4,
    }
}
