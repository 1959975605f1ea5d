namespace Lorderix
{
    /// <summary>
    /// State of a user's raid mission, cast from its "status"; the code compares only against
    /// Completed.
    /// </summary>
    public enum RaidMissionStatus
    {
        Active = 0,
        Completed = 1,
    }
}
