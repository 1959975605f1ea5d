/*
 * Fills a card detail panel from a card and the index response, whose maps keyed by card id supply
 * the character name, skill description and synchronize skill name. The image buttons switch
 * between the plain frame image at index 0 and the effect version at any other index.
 */
using Lorderix.API.Event.LimitedCards;
using Lorderix.Structures;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.EventLimitedCardLists
{
	public class CardDetailView : MonoBehaviour
	{
		[SerializeField] private AsyncTextureLoader _image;
		[SerializeField] private Text _name;
		[SerializeField] private Text _at;
		[SerializeField] private Text _df;
		[SerializeField] private Text _atAndDf;
		[SerializeField] private Text _skillName;
		[SerializeField] private Text _skillDescription;
		[SerializeField] private Text _synchronizeSkill;
		[SerializeField] private Button[] _imageChangeOffButtons;

		private int _currentCardId;

		public void Show(ViewCardMaster card, IndexResponse response)
		{
			_currentCardId = card.Card.Id;

			_at.text = card.MaxAtWithoutAdvantage.ToString("#,0");
			_df.text = card.MaxDfWithoutAdvantage.ToString("#,0");
			_atAndDf.text = card.MaxTotalWithoutAdvantage.ToString("#,0");

			_name.text = card.Card.Name;
			// Appends the character name in parentheses only when the card name does not already
			// contain it, so name X with character Y becomes X(Y). Each map lookup throws if the
			// card id is absent.
			if (!card.Card.Name.Contains(response.CardIdCharacterNameMap[_currentCardId]))
			{
				_name.text += "(" + response.CardIdCharacterNameMap[_currentCardId] + ")";
			}

			_skillName.text = card.Card.SkillName;
			_skillDescription.text = response.CardIdSkillDescriptionMap[_currentCardId];
			// An empty synchronize skill name shows a fallback label instead of a blank.
			_synchronizeSkill.text = response.CardIdSynchronizeSkillNameMap[_currentCardId] != string.Empty ? response.CardIdSynchronizeSkillNameMap[_currentCardId] : "なし";
			SetCurrentImege(0);

			gameObject.SetActive(true);
		}

		private void SetCurrentImege(int index)
		{
			var isOpenEffect = index != 0;
			_image.RequestedAsset = Card.GetHalfsizeFrameImageAsset(_currentCardId, isOpenEffect);
			// Button i hides when i is the current index, so only the buttons for the other images
			// stay clickable.
			for (var i = 0; i < _imageChangeOffButtons.Length; i++)
			{
				_imageChangeOffButtons[i].gameObject.SetActive(index != i);
			}
		}

		public void OnClickedImageChaneButton(int index)
		{
			SetCurrentImege(index);
		}

		public void OnClickedCloseButton()
		{
			gameObject.SetActive(false);
		}
	}
}
