/*
 * Displays one gacha: its eye-catch image, name, description, period, the single and multi draw
 * buttons, optional card-list and description buttons, and the ticket or credit balance with a
 * purchase button. Show stores the ViewGacha in _gacha. Update reads it every frame to draw the
 * start-dash countdown, so Show has to run before the first Update that needs it.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using Lorderix.Structures;

namespace Lorderix.Gachas
{
    [AddComponentMenu("Scripts/Lorderix.Gachas/Gachas.GachaPanel")]
    public class GachaPanel : MonoBehaviour
    {
        [SerializeField]
        AsyncTextureLoader _eyeCatch;

        [SerializeField]
        Text _gachaName;

        [SerializeField]
        Text _duration;
        
        [SerializeField]
        Text _endedAt;

        [SerializeField]
        HyphenationJpn _description;

        [SerializeField]
        Image _creditIcon;

        [SerializeField]
        Image _ticketIcon;

        [SerializeField]
        Text _creditAmount;

        [SerializeField]
        Text _ticketAmount;

        [SerializeField]
        Button _cardsButton;

        [SerializeField]
        Button _descriptionButton;

        [SerializeField]
        ExecuteGachaByTicketOrCostButton _singleExecuteButton;

        [SerializeField]
        ExecuteGachaByTicketOrCostButton _multiExecuteButton;

        [SerializeField]
        Button _purchaseButton;

        /// <summary>
        /// お気に入りキャラ名テキスト
        /// </summary>
        [SerializeField]
        private Text _favoriteCharacterNameText;

        /// <summary>
        /// 残り時間表示テキスト
        /// </summary>
        [SerializeField]
        private Text _remainingTimeText;

        /// <summary>
        /// 表示中のガチャの情報
        /// </summary>
        ViewGacha _gacha;


        /// <summary>
        /// ガチャ表示
        /// </summary>
        /// <param name="gacha"> ビューガチャ</param>
        /// <param name="onClickedExecuteButton"> 引くボタンが押された時のハンドラ </param>
        /// <param name="onClickedCardsButton"> カードをすべて見るボタンが押された時のハンドラ </param>
        /// <param name="onClickedDescriptionButton"> 詳細をみるボタンが押された時のハンドラ </param>
        public void Show(ViewGacha gacha,
            ExecuteGachaButton.OnClicked onClickedExecuteButton,
            System.Action<int> onClickedCardsButton,
            System.Action<int> onClickedDescriptionButton)
        {
            _gacha = gacha;

            // The image is requested asynchronously through the loader, from the gacha's thumbnail
            // asset code.
            _eyeCatch.RequestedAsset = Gacha.GetThumbnailImageAsset(_gacha.ImageAssetCode);

            _gachaName.text = _gacha.Gacha.Name;
            _description.Text = _gacha.Description;
            // The period line appears only for limited-period gachas, and the end text is written
            // either way.
            _duration.gameObject.SetActive(_gacha.Gacha.LimitedPeriod);
            _endedAt.text = _gacha.Gacha.EndedAtText;

            // Both buttons share one handler. The count passed to it tells a single draw from a
            // multi draw.
            _singleExecuteButton.ShowSingleButton(gacha, onClickedExecuteButton);
            _multiExecuteButton.ShowMultiButton(gacha, onClickedExecuteButton);

            // カードをすべて見る
            if (_gacha.Gacha.GachaCardsArePublic)
            {
                _cardsButton.gameObject.SetActive(true);

                _cardsButton.onClick.RemoveAllListeners();
                // This lambda reads the _gacha field when clicked, while the description lambda
                // below uses the gacha parameter. After a later Show, both give the newer gacha's
                // ID.
                _cardsButton.onClick.AddListener(() => 
                {
                    onClickedCardsButton(_gacha.Gacha.Id);
                });
            }
            else
            {
                _cardsButton.gameObject.SetActive(false);
            }

            // 詳細等の情報をみる
            if (gacha.Gacha.HasWebDescription)
            {
                _descriptionButton.gameObject.SetActive(true);

                _descriptionButton.onClick.RemoveAllListeners();
                _descriptionButton.onClick.AddListener(() => 
                {
                    onClickedDescriptionButton(gacha.Gacha.Id);
                });
            }
            else
            {
                _descriptionButton.gameObject.SetActive(false);
            }


            // チケット、もしくは石で回すのかを表記する
            _purchaseButton.onClick.RemoveAllListeners();
            // The purchase listener is always rebound, but the button is visible only for
            // non-ticket gachas.
            _purchaseButton.onClick.AddListener(() => 
            {
                var parameter = GachaController.GenerateParameter(gacha.Gacha.Id);
                var purchaseparameter = PurchaseController.GenerateParameter(typeof(GachaController), parameter);
                AppApplication.SwitchController<PurchaseController>(purchaseparameter);
            });

            if(gacha.ByTicket)
            {
                _creditIcon.gameObject.SetActive(false);
                _purchaseButton.gameObject.SetActive(false);

                _ticketIcon.gameObject.SetActive(true);
                // Ticket gachas show their ticket count, for example "3枚", and hide the credit
                // display and purchase button.
                _ticketAmount.text = gacha.TicketAmount.ToString() + "枚";
            }
            else
            {
                _creditIcon.gameObject.SetActive(true);
                _purchaseButton.gameObject.SetActive(true);

                _ticketIcon.gameObject.SetActive(false);
                // The credit balance is read from UserService once per Show and is not updated
                // afterwards.
                _creditAmount.text = GameKit.SingletonInstance<UserService>.SharedInstance.Credit.ToString() + "個";
            }

            // スタートダッシュガチャだったらお気に入りキャラ名を設定する
            if (_gacha.IsStartDashGacha)
            {
                // The favorite-character text is written only for start-dash gachas. Otherwise it
                // keeps whatever it held before.
                _favoriteCharacterNameText.text = "お気に入り生徒：" + _gacha.FavoriteCharacterName;
            }
        }

        /// <summary>
        /// Runs every frame, but only start-dash gachas update the countdown text.
        /// </summary>
        void Update()
        {
            if (_gacha.IsStartDashGacha)
            {
                // Above one hour, the text shows hours and minutes. For example, 5400 seconds
                // gives 1 hour and 90 % 60 = 30 minutes, shown as "のこり 1時間30分".
                if (_gacha.RemainingSeconds > (60 * 60))
                {
                    // 1時間を超える場合は時間表記
                    int hours = _gacha.RemainingSeconds / 3600;
                    int minutes = (_gacha.RemainingSeconds / 60 % 60); 
                    _remainingTimeText.text = "のこり " + hours + "時間" + minutes + "分";
                }
                else if (_gacha.RemainingSeconds > 0)
                {
                    // 一分未満のときは1分にする
                    int minutes = (_gacha.RemainingSeconds / 60 % 60); 
                    // Rounds under a minute up to 1, so 45 seconds shows "のこり 1分" and 1800 seconds
                    // shows "30分".
                    minutes = (minutes > 0) ? minutes : 1;
                    _remainingTimeText.text = "のこり " + minutes + "分";
                } 
                else
                {
                    _remainingTimeText.text = "期限切れ";
                    // Once the time runs out, only the single-draw button is made non-interactable
                    // here.
                    _singleExecuteButton.Button.interactable = false;
                }
            }
        }

        public Button GetMultiExecuteGachaButton()
        {
            // Returns the Button component found on the multi-draw button's object.
            return _multiExecuteButton.GetComponent<Button>();
        }
    }
}
