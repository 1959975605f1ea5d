namespace Lorderix
{
    /// <summary>
    /// Kind of quest mission, cast from the mission's type_id.
    /// </summary>
    public enum QuestMissionType
    {
        Easy = 1,
        Normal = 2,
        Hard = 3,
        Last = 4,
        Raid = 5,
    }
}
