/*
 * Runs a one-shot card sort screen. Show hands the collection to CardSortView, whose toggles edit
 * the collection's TemporarySortStatus. Submit then calls Commit and the finished callback, while
 * cancel calls Reset and skips the callback. Both buttons destroy this object, so Show must come
 * before either click and the screen is not reused.
 */
using Lorderix.Structures;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.CardSorts
{
    public class CardSort : MonoBehaviour
    {
        [SerializeField]
        private CardSortView _cardSortView;

        private Lorderix.ViewCards.Collection _viewCardsCollection = null;
        private System.Action _submitAction = null;

        public void Show(Lorderix.ViewCards.Collection viewCardsCollection, System.Action finishedCallback)
        {
            _viewCardsCollection = viewCardsCollection;
            _submitAction = finishedCallback;
            _cardSortView.Show(_viewCardsCollection);
        }

        public void OnClickedSubmitButton()
        {
            // 選択したソートで決定
            _viewCardsCollection.Commit();

            if (_submitAction != null)
            {
                _submitAction();
            }

            Destroy(gameObject);
        }

        public void OnClickedCancelButton()
        {
            _viewCardsCollection.Reset();

            // 保存せず戻る
            gameObject.SetActive(false);

            // キャンセル時は前のページに戻らないので自殺する
            Destroy(gameObject);
        }
    }
}
