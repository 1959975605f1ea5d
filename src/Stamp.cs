/*
 * Maps a community stamp's Id to its default image bundle, both statically and through ImageAsset;
 * id 3 gives "image/community/stamp/default/3.png.unity3d". ICachableEntity members forward Id and
 * UpdatedAt.
 */
using System;
using GameKit;

namespace Lorderix
{
    public class Stamp : StampBase, ICachableEntity
    {
		#region Methods

	public static Asset GetImageAsset (int id)
	{
	    return AssetManager.SharedInstance.GetAsset ("image/community/stamp/default/" + id.ToString () + ".png.unity3d");
	}

		#endregion

		#region Properties

	public Asset ImageAsset
	{
	    get
	    {
			return GetImageAsset (Id);
	    }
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
