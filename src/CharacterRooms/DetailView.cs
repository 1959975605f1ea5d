/*
 * Fills a detail panel for one character group and then shows it. The caption, the description
 * text and the image request come straight from the group. The two member lists are rebuilt from
 * the group's member-to-role map. A member with a role becomes a roled row showing the role text
 * and the name. A member whose role is null or empty becomes a plain row in the other list. The
 * cancel handler only deactivates the panel.
 */
using Lorderix.Structures;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

namespace Lorderix.CharacterRooms
{
    public class DetailView : MonoBehaviour
    {
        [SerializeField]
        private Text _caption;
        [SerializeField]
        private HyphenationJpn _description;
        [SerializeField]
        private AsyncImageLoader _image;
        [SerializeField]
        private GameObject _roledItemPrefab;
        [SerializeField]
        private GameObject _otherItemPrefab;
        [SerializeField]
        private GameObject _roledContent;
        [SerializeField]
        private GameObject _otherContent;
        [SerializeField]
        private GameObject _memberHeader;

        public void Show(ViewCharacterGroup characterGroup)
        {
            _caption.text = characterGroup.CharacterGroup.Name;
            _description.Text = characterGroup.CharacterGroup.Description;
            _image.RequestedAsset = characterGroup.CharacterGroup.ImageAsset;

            // Rows from the previous Show are destroyed first so that repeated calls do not pile
            // up rows. Destroy is deferred to the end of the frame, so the old children still
            // exist under the content while this method runs.
            foreach (Transform n in _roledContent.transform)
            {
                Destroy(n.gameObject);
            }
            foreach (Transform n in _otherContent.transform)
            {
                Destroy(n.gameObject);
            }

            // The header is active only when at least one member has a null or empty role, which
            // is exactly when the other list gets at least one row.
            _memberHeader.SetActive(characterGroup.MemberRoleMap.Any(x => string.IsNullOrEmpty(x.Value)));

            // MemberRoleMapに登録された順に表示
            foreach (var map in characterGroup.MemberRoleMap)
            {
                if (string.IsNullOrEmpty(map.Value))
                {
                    // 役が設定されていないメンバーは"会員"に
                    var item = Instantiate(_otherItemPrefab);
                    var profile = item.GetComponent<MemberListItem>();
                    profile.Set(map.Key.Name);
                    // Passing false keeps the prefab's local layout instead of its world position,
                    // so the layout group under the content can place the row.
                    item.transform.SetParent(_otherContent.transform, false);
                }
                else
                {
                    // 役が設定されているメンバーはその文言と名前を
                    var item = Instantiate(_roledItemPrefab);
                    var profile = item.GetComponent<MemberRoleListItem>();
                    profile.Set(map.Value, map.Key.Name);
                    item.transform.SetParent(_roledContent.transform, false);
                }
            }

            gameObject.SetActive(true);
        }

        public void OnClickedCancelButton()
        {
            gameObject.SetActive(false);
        }
    }
}
