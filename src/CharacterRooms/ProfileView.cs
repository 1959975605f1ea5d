/*
 * Fills a character profile panel from the character, its profile and up to three groups, then
 * shows it. Numeric fields get units, and a four-digit birthday is shown as a month and day. Each
 * non-null group gets its name and a detail button that opens the shared DetailView; a null group
 * hides its button and blanks its name. Cancel only deactivates the panel.
 */
using Lorderix.Structures;
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;

namespace Lorderix.CharacterRooms
{
    public class ProfileView : MonoBehaviour
    {
        [SerializeField]
        private Text _characterName = null;

        [SerializeField]
        private Text _voiceActorName = null;

        [SerializeField]
        private Text _className = null;

        [SerializeField]
        private Text _clubName = null;

        [SerializeField]
        private Text _committeeName = null;

        [SerializeField]
        private Text _height = null;

        [SerializeField]
        private Text _weight = null;

        [SerializeField]
        private Text _threeSize = null;

        [SerializeField]
        private Text _birthday = null;

        [SerializeField]
        private Text _bloodType = null;

        [SerializeField]
        private Text _favoriteColor = null;

        [SerializeField]
        private Text _family = null;

        [SerializeField]
        private Text _hobby = null;

        [SerializeField]
        private Text _description = null;

        [SerializeField]
        private Button _classDetailButton = null;

        [SerializeField]
        private Button _clubDetailButton = null;

        [SerializeField]
        private Button _committeeDetailButton = null;

        [SerializeField]
        private DetailView _detailView = null;

        public void Show(Character character, CharacterProfile characterProfile, ViewCharacterGroup characterGroupClass, ViewCharacterGroup characterGroupClub, ViewCharacterGroup characterGroupCommittee)
        {
            _characterName.text = character.Name;
            _voiceActorName.text = "CV:" + characterProfile.VoiceActor;
            // Height and weight get unit suffixes. The three sizes are joined with slashes, so 80,
            // 58 and 82 give 80/58/82.
            _height.text = string.Format("{0}cm", character.Height);
            _weight.text = string.Format("{0}kg", character.Weight);
            _threeSize.text = string.Format("{0}/{1}/{2}", character.Bust, character.Waist, character.Hip);
            // 日付のパースがnull落ちしちゃうので対策
            if (Regex.IsMatch(character.Birthday, "^[0-9]{4}$"))
            {
                // The string is read as month then day, so "0415" gives 4月15日, with int.Parse
                // dropping the leading zero. Any string that is not exactly four digits is shown
                // unchanged.
                _birthday.text = string.Format("{0}月{1}日", int.Parse(character.Birthday.Substring(0, 2)), int.Parse(character.Birthday.Substring(2, 2)));
            }
            else
            {
                _birthday.text = character.Birthday;
            }
            // Blood type gets 型 appended, so A gives A型.
            _bloodType.text = string.Format("{0}型", character.BloodType);
            _favoriteColor.text = character.Color;
            _family.text = character.Family;
            _hobby.text = character.Hobby;
            _description.text = character.Description;

            if (characterGroupClass != null)
            {
                _className.text = characterGroupClass.CharacterGroup.Name;
                // Listeners are cleared before adding, so showing the panel again does not open
                // the detail view twice. The club and committee blocks below follow the same
                // pattern.
                _classDetailButton.onClick.RemoveAllListeners();
                _classDetailButton.onClick.AddListener(() => {
                    // The lambda captures this call's group, so the button opens the group from
                    // the latest Show.
                    _detailView.Show(characterGroupClass);
                });
                _classDetailButton.gameObject.SetActive(true);
            }
            else
            {
                // A null group hides its button and clears the name, so nothing from a previous
                // character remains.
                _classDetailButton.gameObject.SetActive(false);
                _className.text = string.Empty;
            }

            if (characterGroupClub != null)
            {
                _clubName.text = characterGroupClub.CharacterGroup.Name;
                _clubDetailButton.onClick.RemoveAllListeners();
                _clubDetailButton.onClick.AddListener(() => {
                    _detailView.Show(characterGroupClub);
                });
                _clubDetailButton.gameObject.SetActive(true);
            }
            else
            {
                _clubDetailButton.gameObject.SetActive(false);
                _clubName.text = string.Empty;
            }

            if (characterGroupCommittee != null)
            {
                _committeeName.text = characterGroupCommittee.CharacterGroup.Name;
                _committeeDetailButton.onClick.RemoveAllListeners();
                _committeeDetailButton.onClick.AddListener(() => {
                    _detailView.Show(characterGroupCommittee);
                });
                _committeeDetailButton.gameObject.SetActive(true);
            }
            else
            {
                _committeeDetailButton.gameObject.SetActive(false);
                _committeeName.text = string.Empty;
            }

            gameObject.SetActive(true); 
        }

        public void OnClickedCancelButton()
        {
            gameObject.SetActive(false);
        }
    }
}
