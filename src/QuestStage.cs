/*
 * Adds cached character ids, an event check and ordering helpers to a quest stage. Talk images
 * come from a per-stage map of character id to dress and pose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameKit;

namespace Lorderix
{
    public class QuestStage : QuestStageBase
    {
	int[] _characterIds;

	public int[] CharacterIds
	{
	    get
	    {
		return _characterIds ??
		(_characterIds = CharacterIdsBase.Cast<int> ().ToArray ());
	    }
	}
	#region Properties

	public bool IsEventStage
	{
	    get
	    {
		return EventChapterId > 0;
	    }
	}
	#endregion

	#region Methods

	public Asset GetCharacterTalkImage (int characterId)
	{
	    object value;

	    if(CharacterIdDressMapBase.TryGetValue (characterId.ToString(), out value))
	    {
		var dressPoseInfo = (Dictionary<string, object>)value;
		// A missing dress or pose falls back to "default" and "1".
		var dress = dressPoseInfo.GetValue ("dress", "default");
		var pose = dressPoseInfo.GetValue ("pose", "1");

		return Character.GetTalkBodyAsset (characterId.ToString(), dress, pose);
	    }

	    return Character.GetDefaultTalkBodyAsset (characterId.ToString ());
	}

	public static List<QuestStage> GenerateSortedList (IEnumerable<QuestStage> stages)
	{
	    var stageIds = new HashSet<int> (stages.Select (a => a.Id));
	    // The head is the stage whose predecessor is not among the given stages; if there is no
	    // such stage, First throws.
	    var firstStage = stages.First (a => !stageIds.Contains (a.PreviousStageId));
	    var result = new List<QuestStage> ();

	    var current = firstStage;
	    while(current != null)
	    {
		result.Add (current);
		current = stages.FirstOrDefault (a => a.PreviousStageId == current.Id);
	    }
	    // The chain is built first to last and then reversed: stages 1, 2 (prev 1) and 3 (prev 2)
	    // give [3, 2, 1].
	    result.Reverse ();
	    return result;
	}
	#endregion
    }
}
