/*
 * Runs a store purchase and has the server confirm it. TryPurchase asks the PurchaseManager to buy
 * the coin's product for the current account. A store failure is reported to the server and then
 * shown in a dialog. A store success sends the receipt to the server. If the server confirms, the
 * receipt is consumed and finished, a thank-you dialog appears and the purchase goes to the AppFox
 * plugin. If the server rejects it, or the finish request's second handler runs, the transaction
 * is force-finished. CheckUnprocessedReceipt applies the same handling to pending receipts.
 */
using System;
using GameKit;

using Lorderix.API;

namespace Lorderix.Purchases
{
    public class Purchase
    {
        public static void TryPurchase(Coin coin, Action completion = null)
        {
            // The first delegate handles a failed store result and the second a succeeded one.
            // Each one talks to the server before the completion callback runs.
            SingletonGameObject<PurchaseManager>.SharedInstance.TryPurchase(coin.Identifier, AccountService.SharedInstance.GetOrCreateAccount(), delegate (PurchaseResult failedResult)
            {
                // The failed result goes to the server first. The dialog and completion run only
                // inside the response handler given here.
                Lorderix.API.Purchase.FailedRequest request = new Lorderix.API.Purchase.FailedRequest(failedResult);
                AppSceneController.CommunicateServer<Lorderix.API.Purchase.FailedResponse>(request, delegate (Lorderix.API.Purchase.FailedResponse _response)
                {
                    ModalDialog.ShowOK("課金失敗", "課金処理に失敗しました", null, ModalDialog.SizeType.S);
                    Action completion2 = completion;
                    if (completion2 != null)
                    {
                        completion2();
                    }
                });
            }, delegate (PurchaseResult succeededResult)
            {
                // The server's SucceededPurchase flag, not the store result, decides which branch
                // below runs.
                Lorderix.API.Purchase.FinishRequest finishRequest = new Lorderix.API.Purchase.FinishRequest(succeededResult.Receipt);
                AppSceneController.CommunicateServer<Lorderix.API.Purchase.FinishResponse>(finishRequest, Loading.LoadingViewType.Default, delegate (Lorderix.API.Purchase.FinishResponse _response)
                {
                    if (_response.SucceededPurchase)
                    {
                        // The receipt is consumed only after the server confirms it. The reject
                        // branch and the second handler call ForceFinish instead.
                        SingletonGameObject<PurchaseManager>.SharedInstance.ConsumeAndFinish(succeededResult.Receipt);
                        ModalDialog.ShowOK("購入完了", "購入ありがとうございました", null, ModalDialog.SizeType.S);
                        // The amount text is the purchase amount with a fixed currency label
                        // appended. For example, Amount 100 becomes "100" followed by that label.
                        SingletonGameObject<AppFoxPlugin>.SharedInstance.SendPurchase(_response.PurchaseHistory.OrderId, _response.PurchaseHistory.ContentId.ToString(), _response.PurchaseHistory.Amount.ToString() + "キミサキダイヤ", _response.PurchaseHistory.Price);
                    }
                    else
                    {
                        SingletonGameObject<PurchaseManager>.SharedInstance.ForceFinish();
                        ModalDialog.ShowOK("課金失敗", "決済確認に失敗しました", null, ModalDialog.SizeType.S);
                    }
                    Action completion2 = completion;
                    if (completion2 != null)
                    {
                        completion2();
                    }
                }, delegate (Lorderix.API.Purchase.FinishResponse _)
                {
                    // This second handler ignores its response argument. It force-finishes with no
                    // dialog and then runs completion.
                    SingletonGameObject<PurchaseManager>.SharedInstance.ForceFinish();
                    Action completion2 = completion;
                    if (completion2 != null)
                    {
                        completion2();
                    }
                });
            });
        }

        public static void CheckUnprocessedReceipt(bool showFailedMessage = false, Action completion = null)
        {
            SingletonGameObject<PurchaseManager>.SharedInstance.CheckUnprocessedReceipt(delegate (PurchaseResult failedResult)
            {
                // A failure with no receipt stops here. Nothing is sent to the server, ForceFinish
                // is not called and completion never runs.
                if (failedResult.Receipt == null)
                {
                    return;
                }
                Lorderix.API.Purchase.FailedRequest request = new Lorderix.API.Purchase.FailedRequest(failedResult);
                AppSceneController.CommunicateServer<Lorderix.API.Purchase.FailedResponse>(request, delegate (Lorderix.API.Purchase.FailedResponse _response)
                {
                    // Unlike TryPurchase's failure path, this path force-finishes the pending
                    // transaction once the server answers.
                    SingletonGameObject<PurchaseManager>.SharedInstance.ForceFinish();
                    // Failure dialogs in this method appear only when showFailedMessage is true.
                    // Consuming, finishing and completion happen either way.
                    if (showFailedMessage)
                    {
                        ModalDialog.ShowOK("課金失敗", "未済確認に失敗しました", null, ModalDialog.SizeType.S);
                    }
                    Action completion2 = completion;
                    if (completion2 != null)
                    {
                        completion2();
                    }
                });
            }, delegate (PurchaseResult succeededResult)
            {
                Lorderix.API.Purchase.FinishRequest finishRequest = new Lorderix.API.Purchase.FinishRequest(succeededResult.Receipt);
                AppSceneController.CommunicateServer<Lorderix.API.Purchase.FinishResponse>(finishRequest, Loading.LoadingViewType.Default, delegate (Lorderix.API.Purchase.FinishResponse _response)
                {
                    if (_response.SucceededPurchase)
                    {
                        // Uses Consume with a false argument rather than the ConsumeAndFinish used
                        // in TryPurchase.
                        SingletonGameObject<PurchaseManager>.SharedInstance.Consume(succeededResult.Receipt, false);
                        SingletonGameObject<AppFoxPlugin>.SharedInstance.SendPurchase(_response.PurchaseHistory.OrderId, _response.PurchaseHistory.ContentId.ToString(), _response.PurchaseHistory.Amount.ToString() + "キミサキダイヤ", _response.PurchaseHistory.Price);
                        // RetryUnprocessedReceipt runs from the dialog's callback. Completion
                        // below is called right after ShowOK returns, not after that retry.
                        ModalDialog.ShowOK("購入完了", "未完了の課金処理が完了しました", delegate
                        {
                            SingletonGameObject<PurchaseManager>.SharedInstance.RetryUnprocessedReceipt();
                        }, ModalDialog.SizeType.S);
                    }
                    else
                    {
                        SingletonGameObject<PurchaseManager>.SharedInstance.ForceFinish();
                        if (showFailedMessage)
                        {
                            ModalDialog.ShowOK("課金失敗", "決済確認に失敗しました", null, ModalDialog.SizeType.S);
                        }
                    }
                    Action completion2 = completion;
                    if (completion2 != null)
                    {
                        completion2();
                    }
                }, delegate (Lorderix.API.Purchase.FinishResponse _)
                {
                    // This second handler force-finishes silently whatever showFailedMessage is,
                    // and then runs completion.
                    SingletonGameObject<PurchaseManager>.SharedInstance.ForceFinish();
                    Action completion2 = completion;
                    if (completion2 != null)
                    {
                        completion2();
                    }
                });
            }, null);
        }
    }
}
