/*
 * Chapter entity that builds its default image URL from its id and exposes Id and UpdatedAt
 * through ICachableEntity for cache reuse.
 */
using System;

namespace Lorderix
{
	using GameKit;

	public class Chapter : ChapterBase, ICachableEntity
	{
		public Asset DefaultImageAsset
		{
			get {
				return GetDefaultImageAsset (this.Id);
			}
		}

		public static Asset GetDefaultImageAsset(int id)
		{
			// E.g. id 5 gives the base URL joined with "/images/story/chapter/" and "5.jpg".
			return AssetManager.SharedInstance.GetAsset (UrlUtil.Combine (ServerConsts.WebResourceBaseURL, "/images/story/chapter/", id.ToString () + ".jpg"));
		}

		int ICachableEntity.Id {
			get { return this.Id; }
		}
		DateTime ICachableEntity.UpdatedAt {
			get { return this.UpdatedAt; }
		}
	}
}
