/*
 * Character entity that builds asset codes for Live2D models, still images, talk sprites and
 * voices from a character id plus dress, pose or expression names. Instance properties forward
 * this.Id to the static builders. Most codes are asset-bundle paths ending in ".png.unity3d".
 * Voices use a "web:" prefixed path. Talk expressions try two bundle paths before falling back to
 * a plain load.
 */
using System;

namespace Lorderix
{
	using GameKit;

	public class Character : CharacterBase, ICachableEntity
	{	
		public new YearType YearType{
			get {
				return (YearType)this.YearTypeId;
			}
		}

		#region Live2dAsset/Production
		public static string GetLive2dAssetCode(string characterId, string dress)
		{
			// E.g. id "12" and dress "school" give
			// "live2d/character/12/school/model.json.unity3d".
			return "live2d/character/" + characterId.ToString () + "/" + dress + "/model.json.unity3d";
		}

		public static Live2dAsset CreateDefaultLive2dAsset (string id, string costume, string initialMotion=null, string initialExpression=null)
		{
			string assetCode = GetLive2dAssetCode (id, costume);
			
			return Live2dAsset.CreateDefault (assetCode, initialMotion, initialExpression);
		}

		/// <summary>
		/// The costume defaults to "default"; unlike the full model, no initial expression can be
		/// passed to the mini model.
		/// </summary>
		public static Live2dAsset CreateMiniLive2dAsset (string id, string costume = "default", string initialMotion=null)
		{
			string assetCode = GetLive2dAssetCode (id.ToString(), costume);

			return Live2dAsset.CreateMini (assetCode, initialMotion);
		}
		#endregion // Live2dAsset/Production

		#region Asset
		/// <summary>
		/// 小サイズ画像
		/// </summary>
		public Asset SmallImageAsset{
			get {
				return GetSmallImageAsset (this.Id);
			}
		}

		/// <summary>
		/// サムネイルサイズ画像
		/// </summary>
		public Asset ThumbnailImageAsset{
			get {
				return GetThumbnailImageAsset (this.Id);
			}
		}


		public static Asset GetSmallImageAsset(int id)
		{
			return AssetManager.SharedInstance.GetAsset ("image/character/story_cast/" + id.ToString() + ".png.unity3d");
		}

		public static Asset GetThumbnailImageAsset(int id)
		{
			return AssetManager.SharedInstance.GetAsset ("image/character/thumbnail/" + id.ToString() + ".png.unity3d");
		}


		/// <summary>
		/// Uses dress "default" and pose "1".
		/// </summary>
		public static Asset GetDefaultTalkBodyAsset(string id)
		{
			return GetTalkBodyAsset (id, "default", "1");
		}


		public static Asset GetTalkBodyAsset(string id, string dress, string pose)
		{
			return AssetManager.SharedInstance.GetAsset ("image/character/talk/" + id + "/" + dress  + "/" + pose + ".png.unity3d");
		}

		public Asset GetTalkBodyAsset(string dress, string pose)
		{
			return GetTalkBodyAsset(this.Id.ToString(), dress, pose);
		}

		/// <summary>
		/// Lookup order, e.g. id "7", pose "2", expression "face/smile": first
		/// "image/character/talk/7/face/smile.png.unity3d" via TryGetAssetBundleAsset; then
		/// "image/character/talk/7/face/2_smile.png.unity3d"; then GetAsset on the first path.
		/// </summary>
		public static Asset GetTalkExpressionAsset(string id, string pose, string expression)
		{
			string assetName = "image/character/talk/" + id + "/" + expression + ".png.unity3d";
			Asset asset = AssetManager.SharedInstance.TryGetAssetBundleAsset (assetName);

			if (asset == null && expression.IndexOf ('/') >= 0) {
				// Only an expression that contains a slash has a folder to look in.
				int lastIndexOfSlash = expression.LastIndexOf ('/');
				// The part before the last slash becomes the folder; the part after it gets the
				// pose prefix.
				string folder = expression.Substring (0, lastIndexOfSlash);
				string name = expression.Substring (lastIndexOfSlash + 1);
				string expressionAssetPath = "image/character/talk/" + id + "/" + folder + "/" + pose + "_" + name + ".png.unity3d";
				asset = AssetManager.SharedInstance.TryGetAssetBundleAsset (expressionAssetPath);
			}
			// Neither bundle lookup found an asset, so the first path is loaded through the
			// general GetAsset.
			if (asset == null) {
				asset = AssetManager.SharedInstance.GetAsset (assetName);
			}
			return asset;
		}

		public static Asset GetVoiceAsset(int id, string basename)
		{
			// E.g. id 3 and basename "hello" give "web:voice/character/3/hello.wav".
			return AssetManager.SharedInstance.GetAsset("web:voice/character/" + id.ToString() + "/" + basename +".wav");
		}
		#endregion // Asset

		#region ICachableEntity
		int ICachableEntity.Id {
			get { return this.Id; }
		}
		DateTime ICachableEntity.UpdatedAt {
			get { return this.UpdatedAt; }
		}
		#endregion // ICachableEntity
	}
}
