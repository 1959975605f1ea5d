/*
 * Once the base has initialized, copies the raw unlockable and unlocked id collections into
 * integer sets, so membership checks are quick and duplicate ids collapse to a single entry.
 */
using System.Collections.Generic;
using System.Linq;

namespace Lorderix
{
    public class UserAchievement : UserAchievementBase
    {
	#region Properties

	public HashSet<int> UnlockableIds
	{
	    get;
	    private set;
	}

	public HashSet<int> UnlockedIds
	{
	    get;
	    private set;
	}

	#endregion
	#region Methods

	protected override void AfterInitialize (Dictionary<string, object> dictionary)
	{
	    base.AfterInitialize (dictionary);
	    UnlockableIds = new HashSet<int> (UnlockableIdsBase.Cast<int> ());
	    UnlockedIds = new HashSet<int> (UnlockedIdsBase.Cast<int> ());
	}

	#endregion
    }

}
