/*
 * Supplies the item-acquisition effect with the item id and its image.
 */
using Lorderix.Structures.Quests;
using GameKit;
using System.Collections.Generic;

namespace Lorderix.Structures.Quests
{
	/// <summary>
	/// クエストのアイテム獲得演出
	/// </summary>
	public class GetItemAnimation : Structure
	{
		static class ValueKey
		{
			public const string ItemId = "item_id";
			public const string ItemImageAsset = "item_image_asset";
		}

		public GetItemAnimation() {

		}

		public int ItemId { get; private set; }
		public Asset ItemImageAsset { get; private set; }

		protected override void DoInitialize(Dictionary<string, object> dictionary) {
			ItemId = dictionary.GetValue<int>(ValueKey.ItemId);
			// The image arrives as a UnityAsset, and only its inner Asset is kept while the
			// wrapper is discarded.
			ItemImageAsset = ConvertTo<UnityAsset>(dictionary.GetValue(ValueKey.ItemImageAsset)).Asset;
		}
	}
}
