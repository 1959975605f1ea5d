using System.Collections.Generic;
using GameKit;

namespace Lorderix.Structures.Quests
{
	/// <summary>
	/// ビューセッションステータス
	/// </summary>
	public class ViewSessionStatus : Entity
	{
		static class ValueKey
		{
			public const string Tension = "tension";
			public const string Luck = "luck";
			public const string Stamina = "stamina";
			public const string ItemIds = "item_ids";
			public const string ItemImageAssets = "item_image_assets";
		}

		/// <summary>
		/// Initializes a new <see cref="ViewSessionStatus"/> class.
		/// </summary>
		public ViewSessionStatus() {
			
		}

		/// <summary>
		/// Luck
		/// </summary>
		public int Luck { get; private set; }

		/// <summary>
		/// Tension of user
		/// </summary>
		public int Tension { get; private set; }

		/// <summary>
		/// Stamina
		/// </summary>
		public int Stamina { get; private set; }

		/// <summary>
		/// Item ids
		/// </summary>
		public List<int> ItemIds { get; private set; }

		/// <summary>
		/// Item image assets
		/// </summary>
		public List<Asset> ItemImageAssets { get; private set; }

		/// <summary>
		/// Initialize the ViewSessionStatus with the specified dictionary.
		/// </summary>
		/// <param name="dictionary">Dictionary.</param>
		public override void Initialize(Dictionary<string, object> dictionary) {
			Luck = dictionary.GetValue<int>(ValueKey.Luck);
			Tension = dictionary.GetValue<int>(ValueKey.Tension);
			Stamina = dictionary.GetValue<int>(ValueKey.Stamina);
			// ItemIds and ItemImageAssets are read separately, so their lengths are not checked
			// against each other.
			ItemIds = dictionary.GetList<int>(ValueKey.ItemIds);
			ItemImageAssets = new List<Asset>();
			List<UnityAsset> assets = ConvertToList<UnityAsset>(dictionary.GetValue(ValueKey.ItemImageAssets));
			for (int i = 0; i < assets.Count; i++) {
				// A null entry is replaced by the asset AssetManager returns for an empty name, so
				// ItemImageAssets keeps the same count and order as the source list.
				Asset asset = (assets[i] != null) ? assets[i].Asset : SingletonInstance<AssetManager>.SharedInstance.GetAsset(string.Empty);
				ItemImageAssets.Add(asset);
			}
		}
	}
}
