/*
 * Holds the outcome of one gacha draw and turns it into the parameters for the draw animation and
 * the result screen. Initialize must run first, because the generator reads every list it fills.
 * The per-card data (Cards, Specials, VoiceAssetCodes and the limit-broken counts) is passed to
 * the generators as separate arrays, each in the order it was read.
 */
using GameKit;
using System.Collections.Generic;
using System.Linq;
using Lorderix.Structures;
using Lorderix.UserModifications;
using Lorderix.Cards;

namespace Lorderix.Gachas
{
	/// <summary>
	/// Class for gacha result.
	/// </summary>
	public class Result : Entity
	{
		/// <summary>
		/// Cards.
		/// </summary>
		public List<Card> Cards { get; private set; }
		/// <summary>
		/// New card IDs.
		/// </summary>
		public List<int> NewCardIds { get; private set; }
		/// <summary>
		/// Album card IDs.
		/// </summary>
		public List<int> AlbumCardIds { get; private set; }
		/// <summary>
		/// Voice asset codes.
		/// </summary>
		public List<string> VoiceAssetCodes { get; private set; }
		/// <summary>
		/// Time range.
		/// </summary>
		public string TimeRange { get; private set; }
		/// <summary>
		/// Specials.
		/// </summary>
		public List<bool> Specials { get; private set; }
		
		/// <summary>
		/// Additional contents.
		/// </summary>
		public List<ViewContent> AdditionalContents { get; private set; }

		/// <summary>
		/// Class for value keys.
		/// </summary>
		private static class ValueKey
		{
			public const string Cards				= "cards";
			public const string NewCardIds			= "new_card_ids";
			public const string AlbumCardIds		= "album_card_ids";
			/// <summary>
			/// The entries under this key are asset objects, not strings; Initialize keeps only
			/// their asset codes in VoiceAssetCodes.
			/// </summary>
			public const string VoiceAssets			= "voice_assets";
			public const string TimeRange			= "time_range";
			public const string Specials			= "specials";
			public const string AdditionalContents	= "additional_contents";
		}

		/// <summary>
		/// Initializes with a dictionary.
		/// </summary>
		/// <param name="dictionary">Dictionary instance.</param>
		public override void Initialize(Dictionary<string, object> dictionary)
		{
			Cards				= ConvertToList<Card>(dictionary.GetValue(ValueKey.Cards));
			NewCardIds			= dictionary.GetList<int>(ValueKey.NewCardIds);
			AlbumCardIds		= dictionary.GetList<int>(ValueKey.AlbumCardIds);
			TimeRange			= dictionary.GetValue<string>(ValueKey.TimeRange);
			Specials			= dictionary.GetList<bool>(ValueKey.Specials);
			AdditionalContents	= ConvertToList<ViewContent>(dictionary.GetValue(ValueKey.AdditionalContents));
			
			// A null entry stays null, so the list keeps one slot per entry: [assetA, null]
			// becomes [codeA, null]. Non-null entries are converted to UnityAsset and reduced to
			// their AssetCode.
			VoiceAssetCodes		= dictionary.GetValue<List<object>>(ValueKey.VoiceAssets)
									.Select(a => a == null ? null : ConvertTo<UnityAsset>(a).Asset.AssetCode).ToList();
		}
		
		/// <summary>
		/// Builds the result screen parameter first, then passes it with
		/// typeof(GachaResultController) into the animation parameter, which is the value returned.
		/// </summary>
		public GameKit.ControllerParameter GenerateGachaAnimationControllerParameter(ViewGacha singleGacha, UserModification userModification)
		{
			int[] ids = Cards.Select(a => a.Id).ToArray();
			// For each drawn ID this takes the first CardDiffs entry for that card. First throws
			// InvalidOperationException if a drawn card has no diff. If the same card is drawn
			// twice, both positions get the same diff and so the same NewLimitBrokenCount.
			var cardDiffs = ids.Select(cardId => userModification.CardDiffs.First(diff => diff.Card.Id == cardId));
			int[] limitBrokenCounts = cardDiffs.Select(a => a.NewLimitBrokenCount).ToArray();
			var gachaResultParameter = GachaResultController.GenerateParameter(ids, NewCardIds.ToArray(), AlbumCardIds.ToArray(),
					Specials.ToArray(), limitBrokenCounts, singleGacha, AdditionalContents, userModification);
			
			return GachaAnimationController.GenerateParameter(ids, Cards.Select(a => a.CharacterId).ToArray(),
					Specials.ToArray(), Cards.Select(a => a.RareType).ToArray(),
					VoiceAssetCodes.ToArray(), TimeRange, NewCardIds.ToArray(), typeof(GachaResultController), gachaResultParameter);
		}
	}
}
