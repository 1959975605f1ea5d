/*
 * Displays one reward entry: its name, its amount prefixed with ×, and an icon whose loading is
 * left to AsyncTextureLoader through RequestedAsset. The owning row can turn the separator on.
 */
using GameKit;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.EventAchievedScoreRewards {
    public class RewardObjectItem : MonoBehaviour {
        [SerializeField]
        private AsyncTextureLoader _itemIcon;
        [SerializeField]
        private Text _name;
        [SerializeField]
        private Text _amount;
        
        [SerializeField]
        private GameObject _separator;

        public void Show(string name, int amount, Asset imageAsset) {
            // Only the first ] counts. "[A]B" becomes "[A]" and "B" on two lines, and a name
            // ending in ] gets an empty second line.
            var bracketClosingIndex = name.IndexOf("]");
            if(bracketClosingIndex != -1) {
                // ] 閉じ括弧で改行する
                string[] nameArray = new string[] { name.Substring(0, (bracketClosingIndex + 1)), name.Substring(bracketClosingIndex + 1) };
                this._name.text = nameArray[0] + System.Environment.NewLine + nameArray[1];
            } else {
                this._name.text = name;
            }

            this._amount.text = "×" + amount;
            this._itemIcon.RequestedAsset = imageAsset;
        }

        public void SetSeparator(bool isShow) {
            this._separator.SetActive(isShow);
        }
    }
}
