/*
 * Once the base has initialized, converts the raw damage map into a string-to-int dictionary, and
 * exposes the raw status as a RaidMissionStatus enum.
 */
using System.Collections.Generic;

namespace Lorderix
{
    public class UserEventRaidMission :UserEventRaidMissionBase
    {
	public Dictionary<string, int> UserDamageMap {
	    get;
	    private set;
	}

	public RaidMissionStatus Status {
	    get {
		return (RaidMissionStatus)base.Status;
	    }
	}

	protected override void AfterInitialize (Dictionary<string, object> dictionary)
	{
	    base.AfterInitialize (dictionary);
	    this.UserDamageMap = this.UserDamageMapBase.ConvertToDictionary<string, int> ();
	}
    }
}
