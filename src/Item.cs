/*
 * Adds image lookups and cache identity to an item. The instance image properties pass the item's
 * Id to static helpers that build an asset path, and the explicit ICachableEntity members forward
 * Id and UpdatedAt from the base.
 */
using System;
using GameKit;

namespace Lorderix
{
    public sealed class Item : ItemBase, ICachableEntity
    {
	public Asset FrameImageAsset
	{
	    get
	    {
		return Item.GetFrameImageAsset (Id);
	    }
	}

	public static Asset GetFrameImageAsset (int id)
	{
	    // Builds a web address from the resource base URL, the frame folder and a file name; for
	    // id 12 the file name is "12.jpg".
	    return AssetManager.SharedInstance.GetAsset (
		    UrlUtil.Combine (
			ServerConsts.WebResourceBaseURL,
			"/images/item/frame/content/",
			id.ToString () + ".jpg"));
	}

	public Asset NoFrameImageAsset
	{
	    get
	    {
		return Item.GetNoFrameImageAsset (Id);
	    }
	}

	public static Asset GetNoFrameImageAsset (int id)
	{
	    return AssetManager.SharedInstance.GetAsset (
		    "image/item/ticket/no_frame/content/" + id + ".png.unity3d");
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
