/*
 * Adds display helpers to a quest: image assets looked up by Id, name variants split on '/', and
 * an event flag taken from the Id range. ClearedStatus is a plain settable value held on the
 * instance.
 */
using System;
using GameKit;

namespace Lorderix
{
    public class Quest : QuestBase
    {
	/// <summary>
	/// Ids above this value count as event quests; 10000 itself does not, 10001 does.
	/// </summary>
	const int EventStartId = 10000;

	public Asset ThumbnailImageAsset
	{
	    get
	    {
		return GetThumbnailImageAsset (Id);
	    }
	}

	public static Asset GetThumbnailImageAsset (int id)
	{
	    return AssetManager.SharedInstance.GetAsset (
		    UrlUtil.Combine (
			ServerConsts.WebResourceBaseURL,
			"images/quest/thumbnail/" + id + ".jpg"));
	}

	public Asset LocationImageAsset
	{
	    get
	    {
		return GetLocationImageAsset (Id);
	    }
	}

	public static Asset GetLocationImageAsset (int id)
	{
	    return AssetManager.SharedInstance.GetAsset ("image/location/" + id + ".png.unity3d");
	}


	public QuestStageClearedStatus ClearedStatus
	{
	    get;
	    set;
	}


	string _multiLineName;

	public string MultiLineName {
	    get {
		// The first result is stored in _multiLineName and returned on every later read, so it is
		// built only once.
		return _multiLineName
		?? (_multiLineName = Name.Replace ("/", Environment.NewLine));
	    }
	}


	public string MainName
	{
	    get
	    {
		return Name.Split ('/')[0];
	    }
	}

	public string SubName
	{
	    get
	    {
		var a = Name.Split ('/');
		// A name without '/' gives an empty subname, while MainName then returns the whole name.
		return a.Length > 1 ? a[1] : string.Empty;
	    }
	}

	public bool IsEvent
	{
	    get
	    {
		return Id > EventStartId;
	    }
	}
    }

}
