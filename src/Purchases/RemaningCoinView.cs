/*
 * Exposes the two coin-count texts so other code can fill them, and removes itself from the scene
 * when its close button is pressed.
 */
using UnityEngine;
using Lorderix.Structures;
using UnityEngine.SceneManagement;
using GameKit;
using UnityEngine.UI;
using Lorderix.API.Presents;

namespace Lorderix.Purchases
{
    public class RemaningCoinView : MonoBehaviour
    {
        /// <summary>
        /// 購入コインの表示テキスト
        /// </summary>
        [SerializeField] Text _purchase_coin;

        public Text PurchaseCoin  {
          get {
            return _purchase_coin;
          }
        }
        /// <summary>
        /// 購入していないコインの表示テキスト
        /// </summary>
        [SerializeField] Text _not_purchase_coin;

        public Text NotPurchaseCoin  {
          get {
            return _not_purchase_coin;
          }
        }
        /// <summary>
        /// 閉じるボタン
        /// </summary>
        [SerializeField] Button _close_button;

        /// <summary>
        /// The close handler destroys the whole GameObject rather than hiding it, so the view must
        /// be instantiated again to be shown once more.
        /// </summary>
        void Start() {
          _close_button.onClick.AddListener(() => {
            Destroy(gameObject);
          });
        }
    }
}
