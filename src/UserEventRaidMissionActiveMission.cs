/*
 * Gives an active raid mission a square image of its display card, passing false for the special
 * flag, and casts its deck and type ids to enums.
 */
using System;
using GameKit;

namespace Lorderix
{
    public class UserEventRaidMissionActiveMission : UserEventRaidMissionActiveMissionBase
    {
		#region Properties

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

    }

}
