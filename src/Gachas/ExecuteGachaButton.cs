/*
 * Sets up one draw button for a gacha, either the single-draw or the multi-draw variant. It writes
 * the "N回引く" title and the cost, and binds a click that reports the gacha and the draw count.
 * Ticket gachas take counts from ExecutableCountsByTicket and cost gachas take them from
 * ExecutableCountCostMap. The single button uses the smallest count and the multi button the
 * largest. Credit gachas with no cost map instead get a button that asks whether to go to the
 * purchase screen.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using GameKit;
using Lorderix.Structures;

namespace Lorderix.Gachas
{
    public class ExecuteGachaButton : MonoBehaviour
    {
        [SerializeField]
        private Text _title;

        [SerializeField]
        private Text _cost;

        [SerializeField]
        private Button _button;


        public Button Button 
        { 
            get
            {
                return _button;
            }
        }

        /// <summary>
        /// ガチャ1回ひく表示。
        /// </summary>
        /// <param name="gacha">ビューガチャ</param>
        public virtual void ShowSingleButton(ViewGacha gacha, OnClicked onClicked)
        {
            // Listeners are cleared first so a reused button keeps only the handler added in this
            // call.
            _button.onClick.RemoveAllListeners();
            // Interactable starts from Executable. The credit fallback below overrides it.
            _button.interactable = gacha.Executable;

            if(gacha.ByTicket)
            {
                if (gacha.ExecutableCountsByTicket != null && gacha.ExecutableCountsByTicket.Count > 0)
                {
                    // The smallest ticket count is the single draw. For example, counts {1, 10}
                    // give 1, shown as "1枚".
                    int singleExecuteCount = System.Linq.Enumerable.Min(gacha.ExecutableCountsByTicket);
                    _cost.text = singleExecuteCount.ToString() + "枚";
                    SetExecuteCount(singleExecuteCount);
                    _button.onClick.AddListener(() =>
                    {
                        onClicked(gacha, singleExecuteCount);
                    });
                }
                else
                {
                    // The fallback writes the label but adds no listener, so a click does nothing.
                    _cost.text = "1枚";
                    SetExecuteCount(1);
                }
            }
            else
            {
                if (gacha.ExecutableCountCostMap != null && gacha.ExecutableCountCostMap.Count > 0)
                {
                    // The smallest key is the single draw, and its mapped cost is the price. For
                    // example, the map {1: 50, 10: 500} gives "1回引く" and "50" plus CostSuffix.
                    int singleExecuteCount = System.Linq.Enumerable.Min(gacha.ExecutableCountCostMap.Keys);
                    SetExecuteCount(singleExecuteCount);

                    _cost.text = gacha.ExecutableCountCostMap[singleExecuteCount].ToString() + gacha.CostSuffix;
                    _button.onClick.AddListener(() =>
                    {
                        onClicked(gacha, singleExecuteCount);
                    });
                }
                else
                {
                    _cost.text = gacha.SingleCost.ToString() + gacha.CostSuffix;
                    SetExecuteCount(1);

                    // For credit cost with no map, the button is forced clickable and leads to the
                    // purchase prompt instead of a draw. Other cost types get no listener.
                    if (gacha.Gacha.CostType == GachaCostType.Credit)
                    {
                        _button.interactable = true;
                        _button.onClick.AddListener(() =>
                        {
                            ConfirmationPurchaseCredit(gacha);
                        });
                    }
                }
            }
        }


        /// <summary>
        /// ガチャ複数回ひく表示。
        /// </summary>
        /// <param name="gacha">ビューガチャ</param>
        public virtual void ShowMultiButton(ViewGacha gacha, OnClicked onClicked)
        {
            // && binds tighter than ||, so the button hides when the maximum multi count for the
            // gacha's payment mode is 1 or less. This return happens before listeners are cleared.
            if (gacha.ByTicket && gacha.Gacha.MaxMultiExecutableCountByTicket <= 1 ||
                !gacha.ByTicket && gacha.Gacha.MaxMultiExecutableCountByCost <= 1)
            {
                gameObject.SetActive(false);
                return;
            }

            _button.onClick.RemoveAllListeners();
            _button.interactable = gacha.Executable;

            if(gacha.ByTicket)
            {
                // A multi draw by ticket needs at least two ticket counts. With only one, the
                // single button covers it.
                if (gacha.ExecutableCountsByTicket.Count >= 2)
                {
                    gameObject.SetActive(true);

                    int multiExecuteCount = System.Linq.Enumerable.Max(gacha.ExecutableCountsByTicket);
                    SetExecuteCount(multiExecuteCount);

                    _cost.text = multiExecuteCount.ToString() + "枚";
                    _button.onClick.AddListener(() =>
                    {
                        onClicked(gacha, multiExecuteCount);
                    });
                }
                else
                {
                    gameObject.SetActive(false);
                }
            }
            else
            {
                // This reads as (map present with at least two entries) or tutorial cost type, so
                // the tutorial always takes this branch.
                if (gacha.ExecutableCountCostMap != null && gacha.ExecutableCountCostMap.Count >= 2 || gacha.Gacha.CostType == GachaCostType.Tutorial)
                {
                    gameObject.SetActive(true);

                    // The largest key is the multi draw. For example, the map {1: 50, 10: 500}
                    // gives "10回引く" and "500" plus CostSuffix.
                    int multiExecuteCount = System.Linq.Enumerable.Max(gacha.ExecutableCountCostMap.Keys);
                    SetExecuteCount(multiExecuteCount);

                    _cost.text = gacha.ExecutableCountCostMap[multiExecuteCount].ToString() + gacha.CostSuffix;
                    _button.onClick.AddListener(() =>
                    {
                        onClicked(gacha, multiExecuteCount);
                    });
                }
                else
                {
                    if (gacha.Gacha.CostType == GachaCostType.Credit)
                    {
                        gameObject.SetActive(true);

                        // Without a map, the credit multi button shows the gacha's maximum multi
                        // count and TotalCostIfMaxCount, and like the single case it leads to the
                        // purchase prompt.
                        SetExecuteCount(gacha.Gacha.MaxMultiExecutableCountByCost);
                        _cost.text = gacha.TotalCostIfMaxCount.ToString() + gacha.CostSuffix;
                        _button.interactable = true;

                        _button.onClick.AddListener(() =>
                        {
                            ConfirmationPurchaseCredit(gacha);
                        });
                    }
                    else
                    {
                        gameObject.SetActive(false);
                    }
                }
            }
        }

        private void SetExecuteCount(int count)
        {
            _title.text = count.ToString() + "回引く";
        }

        private void ConfirmationPurchaseCredit(ViewGacha gacha)
        {
            // Only a Yes answer switches to the purchase controller. The parameters passed are the
            // GachaController type and a gacha parameter built from this gacha's ID.
            ModalDialog.ShowYesNo("確認", "キミサキダイヤ購入画面へ移動しますか？", (submitted) =>
            {
                if (submitted)
                {
                    var parameter = GachaController.GenerateParameter(gacha.Gacha.Id);
                    var purchaseparameter = PurchaseController.GenerateParameter(typeof(GachaController), parameter);
                    AppApplication.SwitchController<PurchaseController>(purchaseparameter);
                }
            },
            ModalDialog.SizeType.S);
        }

        /// <summary>
        /// クリック時ハンドラ
        /// </summary>
        public delegate void OnClicked(ViewGacha gacha, int count);
    }
}
