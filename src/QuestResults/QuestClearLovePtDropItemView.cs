/*
 * Fills a result panel with tension rewards, dropped items, impression points and the tension
 * bonus. Show fills the fixed slots by index and rebinds the full-screen button. Each tap then
 * either skips any running love-point animations or, once every love-point item reports Completed,
 * hides the panel outside the tutorial and runs the callback. Each slot array must be at least as
 * long as the list passed in for it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

using Lorderix.Structures;
using Lorderix.UserModifications;

namespace Lorderix.QuestResults
{
    public class QuestClearLovePtDropItemView : MonoBehaviour
    {
        [SerializeField]
        private Button _touchScreenButton;
        [SerializeField]
        private CharacterLovePtItem[] _characterLovePtItems;
        [SerializeField]
        private AsyncTextureLoader[] _questClearItems;
        [SerializeField]
        private Text[] _questClearItemAmounts;
        [SerializeField]
        private AsyncTextureLoader[] _windfallItems;
        [SerializeField]
        private Text[] _windfallItemAmounts;
        [SerializeField]
        private AsyncTextureLoader _impressionPtImage;
        [SerializeField]
        private Text _impressionValue;
        [SerializeField]
        private Text _tensionBonus;
        [SerializeField]
        private Text _lastTension;

        public void Show(List<CharacterDiff> characterDiffs, List<ViewContent> tensionRewardContents, List<ViewContent> dropItemContents, int impressionPt, int tensionBonus, string lastTensionMessage, Action callback)
        {
            gameObject.SetActive(true);

            for (var i = 0; i < characterDiffs.Count; i++)
            {
                var diff = characterDiffs[i];
            }
            for (var i = 0; i < tensionRewardContents.Count; i++)
            {
                var itemImage = _questClearItems[i];
                var amount = _questClearItemAmounts[i];
                var tensionReward = tensionRewardContents[i];

                // An amount of 1 or less leaves the count blank, so single items show only their
                // icon, while an amount of 3 shows "3".
                amount.text = tensionReward.Amount > 1 ? tensionReward.Amount.ToString() : string.Empty;
                itemImage.RequestedAsset = tensionReward.ImageAsset;
                // Slots are only switched on here, so slots beyond the list keep whatever active
                // state they already had.
                itemImage.gameObject.SetActive(true);
            }
            for (var i = 0; i < dropItemContents.Count; i++)
            {
                var itemImage = _windfallItems[i];
                var amount = _windfallItemAmounts[i];
                var windfallContent = dropItemContents[i];

                amount.text = windfallContent.Amount > 1 ? windfallContent.Amount.ToString() : string.Empty;
                itemImage.RequestedAsset = windfallContent.ImageAsset;
                itemImage.gameObject.SetActive(true);
            }
            _impressionPtImage.RequestedAsset = AssetDictionary.ImpressionPtFrameImage;
            _impressionValue.text = impressionPt.ToString() + "pt";
            _tensionBonus.text = tensionBonus.ToString() + "%UP";
            _lastTension.text = lastTensionMessage;

            // Listeners are cleared first so repeated Show calls don't stack handlers and run the
            // callback more than once per tap.
            _touchScreenButton.onClick.RemoveAllListeners();
        _touchScreenButton.onClick.AddListener(() =>
            {
                OnClickedTouchScreenButton(callback);
            });
        }

        private void OnClickedTouchScreenButton(Action callback)
        {
            // A tap while animations run only skips them; a later tap, once all items report
            // Completed, runs the callback.
            if (_characterLovePtItems.All(a => a.Completed))
            {
                // During the tutorial the panel stays visible when the callback runs.
                if(!GameKit.SingletonInstance<UserService>.SharedInstance.User.GameStatus.IsTutorial())
                    gameObject.SetActive(false);
                callback();
            }
            else
            {
                foreach (var characterImage in _characterLovePtItems)
                    characterImage.SkipAnimation();
            }
        }
    }
}
