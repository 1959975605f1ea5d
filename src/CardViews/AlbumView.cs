/*
 * Fills a card album page from a card-properties response: image, stats, name, skills, year and
 * abilities. Show must run first, because both button handlers read the ViewAlbum it stores. The
 * description button fetches the card's voices from the server before it opens the description
 * view. The room button switches to the character room of the card's character.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameKit;
using Lorderix.API.Cards;
using Lorderix.Structures;
using Lorderix.Tutorials;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.CardViews
{
    public class AlbumView : MonoBehaviour
    {
        [SerializeField]
        private AsyncTextureLoader _image;

        [SerializeField]
        private Text _name;

        [SerializeField]
        private Text _at;

        [SerializeField]
        private Text _df;

        [SerializeField]
        private Text _atAndDf;

        [SerializeField]
        private Text _skillName;

        [SerializeField]
        private Text _skillDescription;

        [SerializeField]
        private Text _synchronizeSkill;

        [SerializeField]
        private Text _year;

        [SerializeField]
        private Text _abilities1;

        [SerializeField]
        private Text _abilities2;

        [SerializeField]
        private Button _buttonCharacterRoom;

        [SerializeField]
        private CardDescriptionView _cardDescriptionView;

        [SerializeField]
        private CardTrainingView _cardTrainingView;

        private ViewAlbum _viewAlbum;

        private int _userCardExpPt;

        private Dictionary<int, int> _levelRequiredExpMap;

        public void Show(GetCardPropertiesResponse response)
        {
            _viewAlbum = response.ViewAlbum;
            _image.RequestedAsset = _viewAlbum.UserAlbum.HalfsizeFrameImageAsset;
            // N0 formats with group separators and no decimals, so 12345 shows as 12,345 under a
            // culture that uses commas.
            _at.text = _viewAlbum.ViewCardMaster.MinAt.ToString("N0");
            _df.text = _viewAlbum.ViewCardMaster.MinDf.ToString("N0");
            _atAndDf.text = _viewAlbum.ViewCardMaster.MinTotal.ToString("N0");
            _buttonCharacterRoom.gameObject.SetActive(false);
            _name.text = _viewAlbum.ViewCardMaster.Card.Name;
            // The character name is added in parentheses only if the card name does not already
            // contain it; card X with character Y shows X(Y).
            if (!_viewAlbum.ViewCardMaster.Card.Name.Contains(_viewAlbum.Character.Name))
            {
                _name.text += "(" + _viewAlbum.Character.Name + ")";
            }
            _skillName.text = _viewAlbum.ViewCardMaster.Card.SkillName;
            _skillDescription.text = response.Skill.Description;
            // With no synchronize skill, a fixed placeholder text is shown instead of a name.
            _synchronizeSkill.text = response.SynchronizeSkill != null ? response.SynchronizeSkill.Name : "なし";
            _year.text = _viewAlbum.ViewCardMaster.Card.YearType.ToLabel();
            // Abilities are split across two lines: the first three names, then the rest; five
            // abilities give three and two.
            _abilities1.text = string.Join(" ", response.Abilities.Take(3).Select(a => a.Name).ToArray());
            _abilities2.text = string.Join(" ", response.Abilities.Skip(3).Select(a => a.Name).ToArray());
            gameObject.SetActive(true);
        }

        public void OnClickedDescriptionButton()
        {
            var request = new GetVoicesRequest(_viewAlbum.ViewCardMaster.Card.Id);
            // The description view is filled and activated only after the voice list arrives.
            AppSceneController.CommunicateServer(request, (GetVoicesResponse response) => {
                _cardDescriptionView.Show(_viewAlbum, response);
                _cardDescriptionView.gameObject.SetActive(true);
            });
        }

        public void OnClickedRoomButton()
        {
            var parameter = MypageController.GenerateParameter(MypageController.ViewType.CharacterRoom, _viewAlbum.ViewCardMaster.Card.CharacterId);
            AppApplication.SwitchController<MypageController>(parameter);
        }
    }
}
