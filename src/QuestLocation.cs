using System;
using GameKit;

namespace Lorderix
{
    /// <summary>
    /// Quest location whose background depends on both BackgroundId and TimeRange, so the same
    /// location can change look by time of day.
    /// </summary>
    public class QuestLocation : QuestLocationBase, ICachableEntity
    {
	public Asset Asset
	{
	    get
	    {
		// A new asset is looked up on every read, and nothing is cached on the instance.
		return AssetDictionary.GetBackgroundImage (BackgroundId.ToString (), TimeRange.ToString ());
	    }
	}

	public Asset ButtonImageAsset
	{
	    get
	    {
		return AssetManager.SharedInstance.GetAsset (
		    UrlUtil.Combine (
			ServerConsts.WebResourceBaseURL,
			"/images/quest/location/" + Id.ToString () + ".jpg"));
	    }
	}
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
