/* begin automatically generated code */
public static class GPGSIds
{
    /// <summary>
    /// Each value must match the ID registered at Google Play Games Services.
    /// </summary>
    public const string achievement_ = "YOUR_ACHIEVEMENT_ID";
    public const string leaderboard_ = "YOUR_LEADERBOARD_ID";
}
/* end automatically generated code */
