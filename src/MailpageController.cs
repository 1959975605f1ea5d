/*
 * Sub-controller for the inquiry mail page. It fetches three mail forms from the server and passes
 * them to the view. If the request fails, it builds offline forms with fixed subjects instead.
 * Each button opens its form's URL, and close removes the controller.
 */
using GameKit;
using Lorderix.API.Inquiry;
using UnityEngine;

namespace Lorderix
{
    public class MailpageController : AppSceneSubController
    {
        public static string SceneName { get { return "MailpageScene"; } }
        [SerializeField] MailpageView _mainView = null;

        /// <summary>
        /// All three forms are assigned together in whichever callback of the request runs.
        /// </summary>
        private GetMailTextResponse.MailForm _coinInquiry;
        private GetMailTextResponse.MailForm _appInquiry;
        private GetMailTextResponse.MailForm _otherInquiry;

        protected override void onWillAppear(ControllerParameter controllerParameter, System.Action<IControllerTransitionStatus> completion)
        {
            var request = new GetMailTextResquest();

            // In both the success and failure paths, completion is reported before the view is
            // initialised.
            CommunicateServer<GetMailTextResponse>(request,Loading.LoadingViewType.Default, (response) => {
                    if (completion != null)
                    {
                        completion(ControllerTransitionStatus.Completed);
                    }

                    _coinInquiry = response.CoinMailForm;
                    _appInquiry = response.AppMailForm;
                    _otherInquiry = response.OtherMailForm;
                    _mainView.Initialize(_coinInquiry, _appInquiry, _otherInquiry);


                },(failueResponse) => {

                    if (completion != null)
                    {
                        completion(ControllerTransitionStatus.Completed);
                    }

                    // The offline fallback keeps all three buttons usable when the server cannot
                    // be reached.
                    _coinInquiry = GetMailTextResponse.MailForm.CreateOfflineMailForm("キミサキダイヤ購入エラー", "お問い合わせ キミサキダイヤ購入エラー");
                    _appInquiry = GetMailTextResponse.MailForm.CreateOfflineMailForm("アプリへのご要望", "お問い合わせ 要望");
                    _otherInquiry = GetMailTextResponse.MailForm.CreateOfflineMailForm("その他のお問い合わせ", "お問い合わせ");

                    _mainView.Initialize(_coinInquiry, _appInquiry, _otherInquiry);
                });

        }
        public void OnClickedCoinButton()
        {
            _coinInquiry.OpenUrl();
        }
        public void OnClickedAppButton()
        {
            _appInquiry.OpenUrl();
        }
        public void OnClickedOtherButton()
        {
            _otherInquiry.OpenUrl();
        }
        public void OnClickedCloseButton()
        {
            // Removes only this sub-controller, leaving the scene below it in place.
            AppApplication.RemoveController(this);
        }


    }
}
