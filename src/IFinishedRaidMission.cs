using System;

namespace Lorderix
{
    /// <summary>
    /// A finished raid mission, found by the user or by a friend.
    /// </summary>
    public interface IFinishedRaidMission
    {
        string UserId { get; }
        string Id { get; }
        string OwnerUserId { get; }
        bool Finished { get; }
        int TypeId { get; }
        int DeckTypeId { get; }
        string Name { get; }
        string Description { get; }
        int Level { get; }
        string OwnerUserName { get; }
        DateTime DiscoveredAt { get; }
        RaidMissionType Type { get; }
        BattleDeckType DeckType { get; }
        GameKit.Asset ImageAsset { get; }
    }
}
