using GameKit;

namespace Lorderix
{
    /// <summary>
    /// A mission fought in the mission animation: a quest mission or a raid mission.
    /// </summary>
    public interface IBattleMission
    {
        QuestMission Mission { get; }

        Asset BackgroundImage { get; }

        Asset BgmAsset { get; }

        string CharacterName { get; }

        int MaxHP { get; }
    }
}
