/*
 * Derives a user's current BP and ST from stored values by adding one point per elapsed heal
 * interval since the last update, capped at a maximum. BP's cap is a server constant, while ST's
 * cap comes from the shared UserService. The will-be-max times add the intervals for the remaining
 * points to the stored update time.
 */
using System;
using GameKit;
using UnityEngine;

namespace Lorderix
{
    public class User : UserBase
    {
	#region Properties

	public int Bp
	{
	    get
	    {
		var passedSeconds = (DateTime.Now - BpUpdatedAt).TotalSeconds;
		// Only whole intervals count: with a 5-minute interval, 12 elapsed minutes add 2 points.
		var bpCount = passedSeconds / ServerConsts.HealBpInterval.TotalSeconds;
		return Mathf.Min(ServerConsts.MaxBpCount, base.Bp + (int)bpCount);
	    }
	}

	public bool BpIsMax
	{
	    get
	    {
		return this.Bp == ServerConsts.MaxBpCount;
	    }
	}

	public  DateTime BpWillBeMaxTime
	{
	    get
	    {
		// Counts from the stored base value and update time, not from the regenerated Bp.
		var totalMinutes = ServerConsts.HealBpInterval.TotalMinutes * (ServerConsts.MaxBpCount - base.Bp);
		var restTime = TimeSpan.FromMinutes (totalMinutes);

		return BpUpdatedAt + restTime;
	    }
	}

	public int St
	{
	    get
	    {
		var passedMinutes = (DateTime.Now - StUpdatedAt).TotalSeconds;
		var value = passedMinutes / ServerConsts.HealStInterval.TotalSeconds;
            return Mathf.Min(SingletonInstance<UserService>.SharedInstance.MaxSt, base.St + (int)value);
	    }
	}

	public bool StIsMax
	{
	    get
	    {
            return this.St == SingletonInstance<UserService>.SharedInstance.MaxSt;
	    }
	}

	public  DateTime StWillBeMaxTime
	{
	    get
	    {
            var totalMinutes = ServerConsts.HealStInterval.TotalMinutes * (SingletonInstance<UserService>.SharedInstance.MaxSt - base.St);
		var restTime = TimeSpan.FromMinutes (totalMinutes);

		return StUpdatedAt + restTime;
	    }
	}

	public GameStatus GameStatus
	{
	    get
	    {
		return (GameStatus)base.GameStatus;
	    }
	}

	#endregion
    }}
