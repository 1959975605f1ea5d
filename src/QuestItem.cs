using System;
using GameKit;

namespace Lorderix
{
    /// <summary>
    /// Quest item definition held in the entity cache. Only the unframed image path is built here.
    /// </summary>
    public class QuestItem : QuestItemBase, ICachableEntity
    {
		
	#region Methods

	public static Asset GetNoFrameImageAsset (int id)
	{
	    return AssetManager.SharedInstance.GetAsset ("image/quest/item/no_frame/content/" + id.ToString () + ".png.unity3d");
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
