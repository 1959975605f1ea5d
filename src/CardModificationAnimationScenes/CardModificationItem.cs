/*
 * Fills one row of a card-change summary from a card diff and, when the level changed, loads and
 * plays a level-up effect over the card image. A flag is set before the asynchronous load and
 * cleared in its callback, so the owning list can poll LoadedAsset and wait until every row's
 * effect has arrived.
 */
using GameKit;
using Lorderix.Animation;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.CardModificationAnimationScenes
{
    public class CardModificationItem : MonoBehaviour
    {
        [SerializeField]
        private AsyncTextureLoader _card;

        [SerializeField]
        private Text _name;

        [SerializeField]
        private Text _nickName;

        [SerializeField]
        private Text _prevLevel;

        [SerializeField]
        private Text _newLevel;

        [SerializeField]
        private Text _prevCount;

        [SerializeField]
        private Text _newCount;

        public void Show(Lorderix.UserModifications.CardDiff diff)
        {
            // The image combines the previous evolved flag with the new special flag.
            _card.RequestedAsset = Card.GetSquareFrameImageAsset(diff.UserCard.CardId, diff.PreviousEvolved, diff.NewSpecial);
            _name.text = diff.Card.MainName;
            _nickName.text = diff.Card.SubName;
            _prevLevel.text = diff.PreviousLevel + "/" + diff.PreviousMaxLevel;
            _newLevel.text = diff.NewLevel + "/" + diff.NewMaxLevel;
            _prevCount.text = diff.PreviousLimitBrokenCount.ToString();
            _newCount.text = diff.NewLimitBrokenCount.ToString();

            // Only a level change starts the effect; a diff with equal levels leaves the flag
            // false, so the row counts as loaded at once.
            if (diff.NewLevel != diff.PreviousLevel)
            {
                _loadingLevelUpAnimation = true;
                LorderixAnimationUtil.LoadAsync("compositelevelup", prefab => {
                    // Cleared before the prefab check, so a failed load still releases the list
                    // that is waiting.
                    _loadingLevelUpAnimation = false;
                    if (prefab)
                    {
                        var levelupAnimation = GameObject.Instantiate(prefab);
                        levelupAnimation.transform.SetParent(_card.transform, false);
                        levelupAnimation.transform.localPosition = new Vector3(320, -145, 0);
                        levelupAnimation.GetComponent<AnimationStarter>().Play();
                    }
                });
            }
        }

        private bool _loadingLevelUpAnimation = false;

        public bool LoadedAsset
        {
            get
            {
                return !_loadingLevelUpAnimation;
            }
        }
    }
}
