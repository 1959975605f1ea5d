/*
 * Community entity that stores, per community, the highest response order number read, as JSON in
 * preferences. It also picks the community icon.
 */
namespace Lorderix
{
	using System.Collections.Generic;
	using GameKit;

	public class Community : CommunityBase
	{
		#region PrefsKey
		public static class PrefsKey
		{
			public const string MaxReadResponseOrderNumMap = "community/max_read_response_order_num_map";
		}
		#endregion // PrefsKey
		
		#region Prefs
		public static Dictionary<int, int> LoadMaxReadResponseOrderNumMap()
		{
			string json = PrefUtil.GetString (PrefsKey.MaxReadResponseOrderNumMap);
			// A missing or empty preference gives an empty map, so first use needs no setup.
			if (string.IsNullOrEmpty (json)) {
				return new Dictionary<int, int> ();
			} else {
				var dict = (Dictionary<string,object>)MiniJSON.Json.Deserialize (json);
				// Parsed as a JSON object whose string keys and values are converted back to int.
				return dict.ConvertToDictionary<int,int>();
			}
		}

		public static void SaveMaxReadResponseOrderNumMap(Dictionary<int, int> dict)
		{
			// Overwrites the whole stored map; callers load, change and save it as one unit.
			string json = MiniJSON.Json.Serialize (dict);
			
			PrefUtil.SetValue(PrefsKey.MaxReadResponseOrderNumMap, json);
		}
		#endregion // Prefs

		#region Asset
		public GameKit.Asset ImageAsset{
			get {
				// A community tied to a character (CharacterId above 0) uses that character's
				// small image; otherwise the icon is loaded by community Id.
				if(this.CharacterId > 0) return Character.GetSmallImageAsset(CharacterId);
				return AssetManager.SharedInstance.GetAsset("image/community/icon/" + this.Id.ToString() + ".png.unity3d");
			}
		}
		#endregion // Asset
	}
}
