/*
 * Gives stamina and tension as fractions of their server maxima. Once the base has initialized,
 * converts the raw character score map to int keys and values and the raw item ids to an int list.
 */
using System.Collections.Generic;
using System.Linq;

namespace Lorderix
{
    public class UserQuestSession : UserQuestSessionBase
    {
	#region Properties

	public float NormalizedStamina
	{
	    get
	    {
		return Stamina / ServerConsts.QuestStaminaMax;
	    }
	}

	public float NormalizedTension
	{
	    get
	    {
		return Tension / ServerConsts.QuestTensionMax;
	    }
	}


	public Dictionary<int, int> CharacterScoreMap
	{
	    get;
	    private set;
	}

	public List<int> ItemIds
	{
	    get;
	    private set;
	}

	#endregion

	#region Methods

	protected override void AfterInitialize (Dictionary<string, object> dictionary)
	{
	    base.AfterInitialize (dictionary);
	    CharacterScoreMap = CharacterScoreMapBase.ConvertToDictionary<int, int> ();
	    ItemIds = ItemIdsBase.Cast<int> ().ToList ();
	}

	#endregion
    }
}
