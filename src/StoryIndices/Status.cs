namespace Lorderix.StoryIndices
{
    /// <summary>
    /// Read state of a story, cast from the ints of the stories' status maps.
    /// </summary>
    public enum Status
    {
        Locked = 0,
        UnlockedAndUnread = 1,
        Read = 2,
    }
}
