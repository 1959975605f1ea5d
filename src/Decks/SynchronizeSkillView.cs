/*
 * Popup listing the characters tied to the leader's synchronize skill. Show fills the card name,
 * skill name and title, creates one name object per character under the grid, loads the leader's
 * image and scrolls to the top. Disabling the popup destroys those name objects, so each Show
 * starts from an empty grid.
 */
using GameKit;
using Lorderix.API.Decks;
using Lorderix.Structures;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.Decks {
    public class SynchronizeSkillView : MonoBehaviour {

        [SerializeField]
        private GameObject _gridLayoutGroup = null;
        [SerializeField]
        private Text _cardName = null;
        [SerializeField]
        private Text _synchronizeSkillName = null;
        [SerializeField]
        private Text _synchronizeCharacterTitle = null;
        [SerializeField]
        private GameObject _synchronizeCharacterNamePrefab = null;
        [SerializeField]
        private AsyncTextureLoader _leaderCardTextureLoader = null;
        [SerializeField]
        private ScrollRect _scrollRect = null;

        public void Show(ViewCardBattle card, GetSynchronizeSkillResponse response) {
            _cardName.text = card.Card.Name;
            _synchronizeSkillName.text = response.SynchronizeSkillName;
            _synchronizeCharacterTitle.text = response.LeaderCharacterName + "の関係者";
            foreach (var synchronizeCharacterName in response.SynchronizeCharacterNames) {
                var nameObject = Instantiate(_synchronizeCharacterNamePrefab);
                // Passing false keeps the prefab's local layout values, so the grid places the
                // name instead of it keeping world coordinates.
                nameObject.transform.SetParent(_gridLayoutGroup.transform, false);
                nameObject.GetComponent<Text>().text = synchronizeCharacterName;
            }
            _leaderCardTextureLoader.RequestedAsset = card.SquareFrameImageAsset;
            // 1 is the top of a vertical ScrollRect, so a long list always opens at its first
            // name.
            _scrollRect.verticalNormalizedPosition = 1f;
            gameObject.SetActive(true);
        }

        public void OnClickedCancelButton() {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Runs whenever the popup hides, including from the cancel button. Without it, names from
        /// earlier opens would pile up.
        /// </summary>
        private void OnDisable() {
            foreach(Transform child in _gridLayoutGroup.transform) {
                Destroy(child.gameObject);
            }
        }
    }
}
