namespace Lorderix
{
    /// <summary>
    /// Background music of a screen; AssetDictionary.Bgms maps each to its clip.
    /// </summary>
    public enum BgmType
    {
        /// <summary>
        /// Keeps whatever music is already playing.
        /// </summary>
        None,
        Title,
        MainTheme,
        MyPage1,
        MyPage2,
        CharacterRoomMorning,
        CharacterRoomEvening,
        CharacterRoomNight,
        QuestMain1,
        QuestMain2,
        StoryNormal,
        StoryComical,
        StorySerious,
        MissionBefore,
        MissionRandom,
        MissionLast,
        MissionAfterWin,
        MissionAfterOngoing,
        MissionAfterLose,
        GachaTheme,
    }
}
