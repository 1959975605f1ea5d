/*
 * Runs one in-app purchase session at a time over a PurchasePlugin, guarded by IsProcessing.
 * Starting a purchase or an unprocessed-receipt scan stores the caller's callbacks. The handler
 * methods below then turn the plugin's string results into PurchaseResult values and pass them on.
 * The session ends, resetting state and calling Finish on the plugin, on a failure handler, a
 * finishing consume, the end of the retry list or ForceFinish. After a success it stays open until
 * the caller consumes or forces the finish.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lorderix
{
    public sealed class PurchaseManager : GameKit.SingletonGameObject<PurchaseManager>
    {
        PurchasePlugin _plugin;
        /// <summary>
        /// True from an accepted TryPurchase or CheckUnprocessedReceipt until the session ends;
        /// while it is true, both starters return false.
        /// </summary>
        public bool IsProcessing { get; private set; }
        Action<PurchaseResult> _onFailed;
        Action<PurchaseResult> _onSucceeded;
        Action _onCompleted;
        /// <summary>
        /// Set by Consume and read by OnSucceededConsume to decide whether a successful consume
        /// ends the session.
        /// </summary>
        bool _isConsumeFinish;
        /// <summary>
        /// Unprocessed receipt strings, taken front to back by ShiftRetryReceipt.
        /// </summary>
        List<string> _retryReceipts = new List<string>();

        void Awake()
        {
            _plugin = new PurchasePlugin(gameObject);
            this.IsProcessing = false;
        }

        /// <summary>
        /// 課金処理を開始します。
        /// メインスレッドから呼出してください。
        /// 別のスレッドから呼び出すとアプリケーションが強制終了する可能性が発生します。
        /// </summary>
        public bool TryPurchase(string productId, string userId, Action<PurchaseResult> onFailed = null, Action<PurchaseResult> onSucceeded = null)
        {
            if (this.IsProcessing)
                return false;

            bool r = _plugin.Purchase(productId, userId);
            // Callbacks are stored and the session is opened only when the plugin accepted the
            // request, so a refused call leaves earlier state untouched.
            if (r)
            {
                this._onFailed = onFailed;
                this._onSucceeded = onSucceeded;
                this.IsProcessing = true;
            }
            return r;
        }

        /// <summary>
        /// 未処理の購入情報を探しに行きます。
        /// </summary>
        public bool CheckUnprocessedReceipt(
            Action<PurchaseResult> onFailed = null,
            Action<PurchaseResult> onSucceeded = null,
            Action onCompleted = null)
        {
            if (IsProcessing)
                return false;

            bool r = false;
            r = _plugin.UnpaidList();
            if (r)
            {
                this._onFailed = onFailed;
                this._onSucceeded = onSucceeded;
                this._onCompleted = onCompleted;
                this.IsProcessing = true;
            }
            return r;
        }

        /// <summary>
        /// 購入処理の終了と購入商品のConsumeを行います。
        /// 呼出後に新たな購入処理を開始することは出来ません。
        /// アプリケーションが消費型アイテムの購入を完了させ、アプリケーションの終了を念押しする場合に利用してください。
        /// </summary>
        public void ConsumeAndFinish(PurchaseReceipt succeededResult)
        {
            Consume(succeededResult, true);
        }

        /// <summary>
        /// 引数に購入情報を与えることで、Consumeを行います。(まだ購入情報が残っている場合は再び購入完了操作がこの操作のあとに流れてきます。)
        /// isFinishにfalseを指定することで、Consumeを行ったあとも購入処理を継続させることが出来ます。
        /// </summary>
        public void Consume(PurchaseReceipt succeededResult, bool isFinish = true)
        {
            _isConsumeFinish = isFinish;
            // Only the product id reaches the plugin; the outcome arrives later in
            // OnSucceededConsume or OnFailedConsume.
            _plugin.Consume(succeededResult.ProductId);
        }

        /// <summary>
        /// 購入処理の終了を行い強制的に初期化します。
        /// 呼出後に新たな購入処理を開始することは出来ません。
        /// </summary>
        public void ForceFinish()
        {
            IsProcessing = false;
            _onFailed = null;
            _onSucceeded = null;
            _plugin.Finish();
        }

        // 可視呼出し関数

        public void OnFailedSetUp(string reason)
        {
            if (_onFailed != null)
            {
                var result = PurchaseResult.Create(PurchaseResultType.FailedSetUp, reason);
                _onFailed(result);
            }

            // Callbacks are cleared after reporting, so a later session never calls these ones.
            _onSucceeded = null;
            _onFailed = null;
            IsProcessing = false;
            _plugin.Finish();
        }

        public void OnFailedQueryInventory(string reason)
        {
            if (_onFailed != null)
            {
                var result = PurchaseResult.Create(PurchaseResultType.FailedQueryInventory, reason);
                _onFailed(result);
            }

            _onSucceeded = null;
            _onFailed = null;
            IsProcessing = false;
            _plugin.Finish();
        }

        public void OnFailedConsume(string result)
        {
            // 失敗したらそこで終了
            IsProcessing = false;
            _plugin.Finish();
        }

        public void OnSucceededConsume(string result)
        {
            // With isFinish false, the session stays open for further receipts or consumes.
            if (_isConsumeFinish)
            {
                IsProcessing = false;
                _plugin.Finish();
            }
        }

        public void OnUnpaidComplete(string jsonArray)
        {
            // 未処理の購入情報一覧をパース
            _retryReceipts.Clear();
            try
            {
                // Invalid input or a non-array result throws inside the loop and lands in the
                // catch, which returns without starting the retry pass.
                var jsonList = MiniJSON.Json.Deserialize(jsonArray) as System.Collections.IList;
                foreach (var e in jsonList)
                {
                    _retryReceipts.Add(Convert.ToString(e));
                }
            }
            catch
            {
                // パースに失敗した場合
                return;
            }

            RetryUnprocessedReceipt();
        }

        public void OnFailedPurchase(string reason)
        {
            var result = PurchaseResult.Create(PurchaseResultType.FailedPurchase, reason);
            if (_onFailed != null)
            {
                _onFailed(result);
            }
            // A failure that still carries a parsed receipt is consumed and finished; otherwise
            // the session is simply reset.
            if (result.Receipt != null)
            {
                ConsumeAndFinish(result.Receipt);
            }
            else
            {
                ForceFinish();
            }
        }

        public void OnSucceededPurchase(string receipt)
        {
            var result = PurchaseResult.Create(PurchaseResultType.Succeeded, receipt);
            if (_onSucceeded != null)
            {
                _onSucceeded(result);
            }
            // Callbacks are cleared but IsProcessing stays true, so the caller must follow with
            // Consume, ConsumeAndFinish or ForceFinish to end the session.
            _onSucceeded = null;
            _onFailed = null;
        }

        /// <summary>
        /// 未処理のレシートを再びロードします。
        /// 未処理のレシートが無い場合にはonCompletedを呼出します。
        /// </summary>
        public void RetryUnprocessedReceipt()
        {
            // One receipt is delivered per call, so the caller drives the pass by calling this
            // again after handling each one. When the list is empty, the completion callback runs
            // and the session ends.
            if (_retryReceipts.Count > 0)
            {
                var result = PurchaseResult.Create(PurchaseResultType.Succeeded, ShiftRetryReceipt());
                _onSucceeded(result);
            }
            else
            {
                if (_onCompleted != null)
                {
                    _onCompleted();
                }
                _onCompleted = null;
                _onSucceeded = null;
                _onFailed = null;
                IsProcessing = false;
                _plugin.Finish();
            }
        }

        public string ShiftRetryReceipt()
        {
            if (_retryReceipts.Count == 0)
                return null;

            // Takes from the front: with ["a", "b"] it returns "a" and leaves ["b"].
            var r = _retryReceipts[0];
            _retryReceipts.RemoveAt(0);
            return r;
        }
    }
}
