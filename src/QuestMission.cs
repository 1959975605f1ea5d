/*
 * Turns a quest mission's raw ids into enums and picks the character, card and background assets
 * to show for it. Each asset property chooses between a card image, a character image or nothing,
 * based on the ids held by the base.
 */
using System;
using UnityEngine;

namespace Lorderix
{
    public class QuestMission : QuestMissionBase, ICachableEntity
    {
	#region Properties

	public BattleDeckType BattleDeckType
	{
	    get
	    {
		return (BattleDeckType)DeckTypeId;
	    }
	}

	public QuestMissionType Type
	{
	    get
	    {
		return (QuestMissionType)TypeId;
	    }
	}


	public Live2dAsset TargetCharacterLive2dAsset
	{
	    get
	    {
		// A null Dress falls back to the "mini" costume.
		string costume = Dress == null ? "mini" : Dress;
		return Character.CreateMiniLive2dAsset (CharacterId.ToString(), costume, null);
	    }
	}

	public GameKit.Asset TargetCharacterImageAsset {
	    get {
		// DisplayCardId 0 means there is no card to show, so the character's default talk body is
		// used.
		if(DisplayCardId == 0)
		{
		    return Character.GetDefaultTalkBodyAsset (CharacterId.ToString ());
		}

		return Card.GetTransparentImageAsset (DisplayCardId, DisplayCardEvolved);
	    }
	}

	public GameKit.Asset SquareImageAsset
	{
	    get
	    {
		return Card.GetSquareFrameImageAsset (DisplayCardId, DisplayCardEvolved, false);
	    }
	}

	public GameKit.Asset BackgroundImageAsset
	{
	    get
	    {
		// Background id 0 means none, and callers get null.
		if(BackgroundId == 0) return null;

		return AssetDictionary.GetBackgroundImage (BackgroundId.ToString (), TimeRange.ToString ());
	    }
	}

	#endregion

	#region implemented abstract members of Cachable

	int ICachableEntity.Id
	{
	    get
	    {
		return Id;
	    }
	}

	DateTime ICachableEntity.UpdatedAt
	{
	    get
	    {
		return UpdatedAt;
	    }
	}

	#endregion
    }

}
