/*
 * Profile card for one character in the tutorial picker. Show fills every text field from the
 * character and its profile, loads the body image, and activates the view. Any of the three group
 * arguments may be null, which leaves the class, club or committee label empty. The character is
 * kept so the select button can hand it to ConfirmView and the voice button can play that
 * character's profile voice.
 */
using Lorderix.API.CharacterRooms;
using Lorderix.API.CharacterRoomIndices;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
namespace Lorderix.Tutorials
{
    /// <summary>
    ///  チュートリアル-キャラクター選択-キャラごとのプロフィール
    /// </summary>
    public class ProfileView : MonoBehaviour
    {
        /// <summary>
        /// キャラクター名
        /// </summary>
        [SerializeField]
        private Text _characterName;
        /// <summary>
        /// 声優名
        /// </summary>
        [SerializeField]
        private Text _voiceActorName;
        /// <summary>
        /// 身長
        /// </summary>
        [SerializeField]
        private Text _height;
        /// <summary>
        /// 体重
        /// </summary>
        [SerializeField]
        private Text _weight;
        /// <summary>
        /// スリーサイズ
        /// </summary>
        [SerializeField]
        private Text _threeSize;
        /// <summary>
        /// 誕生日
        /// </summary>
        [SerializeField]
        private Text _birthday;
        /// <summary>
        /// 血液型
        /// </summary>
        [SerializeField]
        private Text _bloodType;
        /// <summary>
        /// 説明文
        /// </summary>
        [SerializeField]
        private Text _description;
        /// <summary>
        /// キャラクター
        /// </summary>
        [SerializeField]
        private AsyncTextureLoader _characterImage;
        /// <summary>
        /// クラス名
        /// </summary>
        [SerializeField]
        private Text _className;
        /// <summary>
        /// 部活名
        /// </summary>
        [SerializeField]
        private Text _clubName;
        /// <summary>
        /// 委員会名
        /// </summary>
        [SerializeField]
        private Text _committeeName;
        /// <summary>
        /// 確認画面
        /// </summary>
        [SerializeField]
        private ConfirmView _confirmView;
        /// <summary>
        /// Set by Show; the select and voice buttons read it, so Show must run first.
        /// </summary>
        private Character _character;
        public void Show(Character character, CharacterProfile characterProfile, Lorderix.Structures.ViewCharacterGroup characterGroupClass, Lorderix.Structures.ViewCharacterGroup characterGroupClub, Lorderix.Structures.ViewCharacterGroup characterGroupCommittee)
        {
            _characterImage.RequestedAsset = Character.GetDefaultTalkBodyAsset(character.Id.ToString());
            _character = character;
            _characterName.text = character.Name;
            _voiceActorName.text = $"CV:{characterProfile.VoiceActor}";

            // Units are added here, so a height of 160 is shown as 160cm.
            _height.text = $"{character.Height}cm";
            _weight.text = $"{character.Weight}kg";
            _threeSize.text = $"{character.Bust}/{character.Waist}/{character.Hip}";
            // A four-digit birthday is read as a two-digit month followed by a two-digit day.
            // int.Parse drops leading zeros, so a month part of 04 is shown as 4月.
            if (Regex.IsMatch(character.Birthday, "^[0-9]{4}$"))
            {
                _birthday.text = $"{int.Parse(character.Birthday.Substring(0, 2))}月{int.Parse(character.Birthday.Substring(2, 2))}日";
            }
            else
            {
                // A birthday in any other format is shown as given.
                _birthday.text = character.Birthday;
            }

            _bloodType.text = $"{character.BloodType}型";
            _description.text = character.Description;

            // A missing group clears the label instead of leaving the text of the character shown
            // before.
            if (characterGroupClass != null)
            {
                _className.text = characterGroupClass.CharacterGroup.Name;
            }
            else
            {
                _className.text = string.Empty;
            }
            if (characterGroupClub != null)
            {
                _clubName.text = characterGroupClub.CharacterGroup.Name;
            }
            else
            {
                _clubName.text = string.Empty;
            }
            if (characterGroupCommittee != null)
            {
                _committeeName.text = characterGroupCommittee.CharacterGroup.Name;
            }
            else
            {
                _committeeName.text = string.Empty;
            }
            gameObject.SetActive(true);
        }
        /// <summary>
        /// The confirm view is shown before this view is hidden; its No button turns this view back
        /// on.
        /// </summary>
        public void OnClickedSelectButton()
        {
            _confirmView.Show(_character);
            gameObject.SetActive(false);
        }
        public void OnClickedCancelButton()
        {
            // Cancel only hides the card; the stored character is kept.
            gameObject.SetActive(false);
        }
        public void OnClickedVoiceButton()
        {
            // Looks up the voice asset keyed profile-1 for the character on show and plays it.
            var voice = Character.GetVoiceAsset(_character.Id, "profile-1");
            CommonAudioPlayer.PlayVoiceAsync(voice);
        }
    }
}
