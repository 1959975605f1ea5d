/*
 * Committee entity that builds its default image URL, the base URL plus
 * "/images/committee/<id>.jpg".
 */
namespace Lorderix
{
	using GameKit;

	public class Committee : CommitteeBase
	{
		public Asset DefaultImageAsset
		{
			get {
				return GetDefaultImageAsset(this.Id);
			}
		}
		public static Asset GetDefaultImageAsset(int id)
		{
			return AssetManager.SharedInstance.GetAsset (UrlUtil.Combine (ServerConsts.WebResourceBaseURL, "/images/committee/", id.ToString () + ".jpg"));
		}
	}
}
