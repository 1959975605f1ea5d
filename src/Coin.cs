/*
 * Purchasable coin entity with fixed frame and no-frame image assets and formatted amount and
 * price strings.
 */
using System;

namespace Lorderix
{
	using GameKit;

	public class Coin : CoinBase, ICachableEntity
	{
		#region Asset
		/// <summary>
		/// Static properties despite the Get prefix; they take no id, so every coin shares these
		/// images.
		/// </summary>
		public static Asset GetFrameImageAsset{
			get{
				return AssetManager.SharedInstance.GetAsset(UrlUtil.Combine(
					ServerConsts.WebResourceBaseURL,
					"/images/credit/frame/content/default.jpg"
				));
			}
		}

		public static Asset GetNoFrameImageAsset{
			get{
				return AssetManager.SharedInstance.GetAsset("image/item/credit/no_frame/content/default.png.unity3d");
			}
		}


		#endregion // Asset

		public string GetAmountWithUnit()
		{
			// Appends the in-game currency unit to the amount.
			return this.Amount.ToString() + "キミサキダイヤ";
		}
		
		public string GetPriceWithUnit()
		{
			// E.g. Price 120 gives "120円".
			return this.Price.ToString() + "円";
		}

		int ICachableEntity.Id {
			get { return this.Id; }
		}
		DateTime ICachableEntity.UpdatedAt {
			get { return this.UpdatedAt; }
		}
	}
}
