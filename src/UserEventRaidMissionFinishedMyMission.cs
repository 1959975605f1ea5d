/*
 * Mirrors the friend finished mission class for this record type: a square card image, deck and
 * type enums, and an explicit IFinishedRaidMission implementation in which every member returns
 * the base value of the same name. Code that works through the interface can therefore treat both
 * finished mission kinds alike without knowing which one it holds.
 */
using System;
using GameKit;

namespace Lorderix
{
    public class UserEventRaidMissionFinishedMyMission : UserEventRaidMissionFinishedMyMissionBase, IFinishedRaidMission
    {
		#region Properties

	/// <summary>
	/// Passes false for the special flag, as the other raid mission classes do.
	/// </summary>
	public  GameKit.Asset ImageAsset {
	    get {
		return Card.GetSquareFrameImageAsset (this.DisplayCardId, this.DisplayCardEvolved, false);
	    }
	}

	public BattleDeckType DeckType {
	    get {
		return (BattleDeckType)this.DeckTypeId;
	    }
	}

	public RaidMissionType Type {
	    get {
		return (RaidMissionType)this.TypeId;
	    }
	}

	#endregion

	#region IFinishedRaidMission implementation

	string IFinishedRaidMission.UserId
	{
	    get
	    {
		return UserId;
	    }
	}

	string IFinishedRaidMission.Id
	{
	    get
	    {
		return Id;
	    }
	}

	string IFinishedRaidMission.OwnerUserId
	{
	    get
	    {
		return OwnerUserId;
	    }
	}

	bool IFinishedRaidMission.Finished
	{
	    get
	    {
		return Finished;
	    }
	}

	int IFinishedRaidMission.TypeId
	{
	    get
	    {
		return TypeId;
	    }
	}

	int IFinishedRaidMission.DeckTypeId
	{
	    get
	    {
		return DeckTypeId;
	    }
	}

	string IFinishedRaidMission.Name
	{
	    get
	    {
		return Name;
	    }
	}

	string IFinishedRaidMission.Description
	{
	    get
	    {
		return Description;
	    }
	}

	int IFinishedRaidMission.Level
	{
	    get
	    {
		return Level;
	    }
	}

	string IFinishedRaidMission.OwnerUserName
	{
	    get
	    {
		return OwnerUserName;
	    }
	}

	DateTime IFinishedRaidMission.DiscoveredAt
	{
	    get
	    {
		return DiscoveredAt;
	    }
	}

	#endregion
    }
}
