/*
 * Event entity that builds its top image as an asset-bundle path and its banner as a web image
 * URL, both keyed by event id.
 */
namespace Lorderix
{
	using GameKit;

	public class Event : EventBase
	{
		#region TopImage
		public Asset TopImageAsset
		{
			get {
				return GetTopImageAsset(this.Id);
			}
		}
		public static Asset GetTopImageAsset(int id)
		{
			// E.g. id 4 gives "image/event/top/4.png.unity3d".
			return AssetManager.SharedInstance.GetAsset ("image/event/top/" + id.ToString () + ".png.unity3d");
		}
		#endregion // TopImage

		#region BannerImage
		public Asset BannerImageAsset
		{
			get {
				return GetBannerImageAsset(this.Id);
			}
		}
		public static Asset GetBannerImageAsset(int id)
		{
			return AssetManager.SharedInstance.GetAsset (UrlUtil.Combine (ServerConsts.WebResourceBaseURL, "/images/event/banner/" , id.ToString () + ".jpg"));
		}
		#endregion // BannerImage

	}
}
