/*
 * Adds display helpers to a story: its type as an enum, the title joined to the subtitle by two
 * spaces, and a fixed default image.
 */
using System;
using GameKit;

namespace Lorderix
{
    public class Story : StoryBase
    {
		#region Properties

	public StoryType Type
	{
	    get
	    {
		return (StoryType)TypeId;
	    }
	}

	public string DisplayTitle
	{
	    get
	    {
		return Title + "  " + SubTitle;
	    }
	}

	public string[] UnlockConditionTexts
	{
	    get
	    {
		// "a/b" yields two entries, and text with no '/' yields one.
		return UnlockConditionText.Split ('/');
	    }
	}

	public Asset DefaultImageAsset
	{
	    get
	    {
			return AssetManager.SharedInstance.GetAsset (UrlUtil.Combine (ServerConsts.WebResourceBaseURL, "/images/story/frame/content/default.jpg"));
	    }
	}

		#endregion

    }

}
