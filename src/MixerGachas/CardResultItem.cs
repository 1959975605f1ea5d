/*
 * Shows one card from a gacha result with new, album and limit-break markers, and opens the card
 * detail screen on tap.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.MixerGachas
{
	/// <summary>
	/// カードガチャ結果画面
	/// </summary>
	public class CardResultItem : MonoBehaviour
	{
		[SerializeField] AsyncTextureLoader _cardImage;
		[SerializeField] Image _newIcon;
		[SerializeField] Image _albumIcon;
		[SerializeField] Button _button;
		/// <summary>
		/// 限界突破マーク
		/// </summary>
		[SerializeField] GameObject _limitOverIcon;
		/// <summary>
		/// 限界突破数
		/// </summary>
		[SerializeField] Text _limitOverValue;

		/// <summary>
		/// 表示
		/// </summary>
		public void Show(int cardId, bool newCard, bool albumCard, bool special, int limitBrokenCount)
		{
			_cardImage.RequestedAsset = Card.GetSquareFrameImageAsset(cardId, false, special);
			// The limit-break icon shows only for counts above zero, but the number text is set
			// either way.
			_limitOverIcon.SetActive(limitBrokenCount > 0);
			_limitOverValue.text = limitBrokenCount.ToString();
			_newIcon.gameObject.SetActive(newCard);
			_albumIcon.gameObject.SetActive(albumCard);
			// Old listeners are removed, so a reused item opens only the latest card.
			_button.onClick.RemoveAllListeners();
			_button.onClick.AddListener(() => {
				var param = CardViewSceneController.GenerateParameter(cardId, null);
				AppApplication.AddSubController<CardViewSceneController>(param, null);
			});
		}
	}
}
