/*
 * Drives the purchase screen. On entry it stores where to return to, places an age-check panel on
 * the front canvas and wires its three buttons. Picking an age removes that panel, asks the server
 * for the coins that age may buy and fills the list with one button per coin. Pressing a coin
 * button shows the loading overlay until the purchase attempt reports back. The under-16 path
 * first asks for guardian consent, and on refusal it returns to the previous screen through
 * BackExecue.
 */
using System;
using System.Text;
using GameKit;
using Lorderix.Purchases;
using Lorderix.API;
using Lorderix.API.Purchase;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix
{
    public sealed class PurchaseController : AppSceneController
    {
        public static string SceneName
        {
            get { return "Purchase"; }
        }

        protected override BgmType BGM
        {
            get { return BgmType.MyPage2; }
        }

        [SerializeField]
        private CameraCanvasLayer _frontendLayer;

        [SerializeField]
        private GameObject _coinButtonPrefab;

        [SerializeField]
        private RectTransform _coinViewContentsRoot;

        [SerializeField]
        private GameObject _verifyAgeViewPrefab;

        [SerializeField]
        private GameObject _remainingCoinViewPrefab;

        [SerializeField]
        private AsyncTextureLoader _background;

        private GameObject _VerifyAgeView;
        private RectTransform _ageView;
        private Type _backControllerType;
        private ControllerParameter _backControllerParam;

        /// <summary>
        /// Packs the return target for onWillAppear. backControllerType must not be null, since its
        /// FullName is read here. The type travels as a string and is restored with Type.GetType,
        /// so it must resolve from that name. A null backControllerParam stays null here and is
        /// replaced by an empty parameter only when going back.
        /// </summary>
        public static ControllerParameter GenerateParameter(Type backControllerType, ControllerParameter backControllerParam = null)
        {
            var parameter = new ControllerParameter() {
                {"back_controller_type", backControllerType.FullName},
                {"back_controller_param", backControllerParam}
            };
            return parameter;
        }

        protected override void onWillAppear(ControllerParameter controllerParameter, Action<IControllerTransitionStatus> completion)
        {
            _background.RequestedAsset = AssetDictionary.GetFunctionBackgroundImage("purchase_index");
            // With no parameter both back fields keep their current values, and BackExecue falls
            // back to MypageController when the type is null.
            if (controllerParameter != null)
            {
                _backControllerType = Type.GetType(controllerParameter.GetValue<string>("back_controller_type"));
                _backControllerParam = controllerParameter.GetValue<ControllerParameter>("back_controller_param");
            }

            // The panel is parented with worldPositionStays false, so it keeps its prefab layout
            // on the front canvas. Two age buttons go straight to OnClickedAgeButton. The under-16
            // button first needs consent.
            _VerifyAgeView = Instantiate(_verifyAgeViewPrefab) as GameObject;
            var verifyAgeView = _VerifyAgeView.GetComponent<VerifyAgeView>();
            _VerifyAgeView.transform.SetParent(_frontendLayer.Canvas.transform, false);
            _ageView = verifyAgeView.GetComponent<RectTransform>();
            verifyAgeView.U16Button.onClick.AddListener(() => {
                OnClickedU16Button();
            });
            verifyAgeView.U20Button.onClick.AddListener(() => {
                OnClickedAgeButton(GetBuyableCoinsRequest.AgeType.U20);
            });
            verifyAgeView.O20Button.onClick.AddListener(() => {
                OnClickedAgeButton(GetBuyableCoinsRequest.AgeType.O20);
            });
            // The transition completes at once. The coin list is loaded only later, after an age
            // is chosen.
            completion(ControllerTransitionStatus.Completed);
        }

        protected override void onAppear()
        {
            // Checks for unprocessed receipts each time the screen appears.
            Purchase.CheckUnprocessedReceipt(false);
        }

        public override void OnClickedBackButton()
        {
            // Back presses are ignored while the age-check object reference is set.
            if (_VerifyAgeView != null)
            {
                return;
            }
            BackExecue();
        }

        private void BackExecue()
        {
            // Returns to the stored controller with its stored parameter, or with an empty
            // parameter when none was given. Without a stored type it goes to MypageController.
            if (_backControllerType != null)
            {
                AppApplication.SwitchController(_backControllerType, _backControllerParam ?? new ControllerParameter());
            }
            else
            {
                AppApplication.SwitchController<MypageController>();
            }
        }

        private void OnClickedU16Button()
        {
            // Builds a three-line consent question. Yes continues as U16. No shows a reminder to
            // ask a guardian first, then leaves the screen once that dialog is dismissed.
            var error = new StringBuilder();
            error.AppendLine("キミサキダイヤを買うには");
            error.AppendLine("保護者の方からのおゆるしが必要です。");
            error.Append("おゆるしはもらっていますか？");
            // 16歳未満
            ModalDialog.ShowYesNo("未成年の方へ", error.ToString(), (submitted) => {
                if (submitted)
                {
                    OnClickedAgeButton(GetBuyableCoinsRequest.AgeType.U16);
                }
                else
                {
                    var error2 = new StringBuilder();
                    error2.AppendLine("必ず保護者の方におゆるしをもらってから");
                    error2.Append("購入してください");
                    ModalDialog.ShowOK(string.Empty, error2.ToString(), () => {
                        BackExecue();
                    }, ModalDialog.SizeType.S);
                }
            }, ModalDialog.SizeType.S);
        }

        private void OnClickedAgeButton(GetBuyableCoinsRequest.AgeType age)
        {
            // The panel object is destroyed before the request is sent, so an age can be chosen
            // only once per visit. _ageView is the RectTransform of the same panel that
            // _VerifyAgeView holds.
            Destroy(_ageView.gameObject);
            _ageView = null;

            var request = new GetBuyableCoinsRequest(age);
            CommunicateServer<GetBuyableCoinsResponse>(request, (response) =>
            {
                foreach (var coin in response.Coins)
                {
                    // The loop variable is copied so that each button's closure keeps its own
                    // coin.
                    var _coin = coin;
                    var obj = Instantiate(_coinButtonPrefab) as GameObject;
                    var item = obj.GetComponent<CoinListItem>();
                    item.AsyncTextureLoader.RequestedAsset = Coin.GetFrameImageAsset;
                    item.PurchaseButton.onClick.AddListener(() => {
                        OnClickedCoinButton(_coin);
                    });
                    item.Name.text = _coin.Name;
                    item.Price.text = _coin.GetPriceWithUnit();
                    // Buttons are appended under the scroll content root in the order the server
                    // returned them.
                    obj.transform.SetParent(_coinViewContentsRoot, false);
                }
            });
        }

        private void OnClickedCoinButton(Coin coin)
        {
            // The overlay is hidden only when TryPurchase invokes its callback.
            Loading.SharedInstance.Show();
            Purchase.TryPurchase(coin, () => {
                Loading.SharedInstance.Hide();
            });
        }

        public void OnClickedBusinesTransactionButton()
        {
            NativeUtil.OpenURL(GameKit.UrlUtil.Combine(AppConfig.APIBaseURL, "web_browser/helps/busines_transaction.html"));
        }

        public void OnClickedRemainingCoinButton()
        {
            var request = new Lorderix.API.Purchases.GetRemainingCoinRequest();
            // Each press creates a new overlay, fills in the purchased and not-purchased counts,
            // and parents it to the front canvas without changing its layout.
            CommunicateServer<Lorderix.API.Purchases.GetRemainingCoinResponse>(request, (response) => {
                var remainingCoinView = (Instantiate(_remainingCoinViewPrefab) as GameObject).GetComponent<RemaningCoinView>();
                remainingCoinView.PurchaseCoin.text = response.PurchaseCoin.ToString();
                remainingCoinView.NotPurchaseCoin.text = response.NotPurchaseCoin.ToString();

                var viewRoot = _frontendLayer.Canvas.transform;
                remainingCoinView.gameObject.transform.SetParent(viewRoot, false);
            });
        }
    }
}
