/*
 * Lists the user's gifts page by page and lets the user receive one gift or the whole current
 * page. The first response returns every gift id plus details for some of them. _allPresentIds
 * keeps the full order while _presentMap caches details, and ChangePage fetches only the ids on a
 * page that are not cached yet. Receive removes accepted ids from both, clamps the page and
 * redraws it, then shows a card animation with unlocked stories or a plain confirmation.
 */
using Lorderix.API.Presents;
using Lorderix.Presents;
using Lorderix.Structures;
using GameKit;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix
{
    public class PresentController : AppSceneController
    {
        public static string SceneName { get { return "Present"; } }
        protected override BgmType BGM { get { return BgmType.MyPage2; } }

        [SerializeField]
        private PresentListWindow _listWindow = null;

        [SerializeField]
        private GameObject _emptyTextObject = null;

        [SerializeField]
        private Text _pageText = null;

        [SerializeField]
        private GameObject _paginateFrame = null;

        /// <summary>
        /// Every gift id in list order; paging slices this list.
        /// </summary>
        private List<string> _allPresentIds;
        /// <summary>
        /// Details loaded so far; an id in _allPresentIds can be absent until ChangePage fetches
        /// its page.
        /// </summary>
        private Dictionary<string, ViewPresent> _presentMap; // key is (UserPresent.Id)
        private int _currentPage;
        /// <summary>
        /// Overwritten by CountPerPage from the first response.
        /// </summary>
        private int _countPerPage = 1;

        protected override void onWillAppear(ControllerParameter controllerParameter, Action<IControllerTransitionStatus> completion)
        {
            var request = new IndexRequest();
            CommunicateServerOnWillAppear<IndexResponse>(request, response =>
            {
                _countPerPage = response.CountPerPage;
                _allPresentIds = response.AllPresentIds;
                _presentMap = response.ViewPresents.ToDictionary(a => a.UserPresent.Id);

                // The navigation callbacks can pass out-of-range pages, for example -1 for
                // previous on page 0, and ChangePage ignores them. The first drawing uses
                // response.ViewPresents directly rather than the cache.
                if (_allPresentIds.Count != 0)
                {
                    _emptyTextObject.SetActive(false);
                    _listWindow.Show(
                        OnClickedReceiveButton,
                        () => ChangePage(0),
                        () => ChangePage(_currentPage - 1),
                        () => ChangePage(_currentPage + 1),
                        () => ChangePage(PageCount - 1));
                    _listWindow.Show(response.ViewPresents);
                    _listWindow.SetInteractableButton(true);
                }
                else
                {
                    // With no gifts the buttons are disabled and only the empty text shows.
                    _emptyTextObject.SetActive(true);
                    _listWindow.SetInteractableButton(false);
                }
                RefreshPageCountLabel();

                completion(ControllerTransitionStatus.Completed);
            }, completion);
        }

        public override void OnClickedBackButton()
        {
            AppApplication.SwitchController<MypageController>(new ControllerParameter(), null, null, Loading.LoadingViewType.FullScreen);
        }

        void ChangePage(int page)
        {
            // Out-of-range pages are dropped without changing _currentPage.
            if (page < 0)
            {
                return;
            }

            if (page >= PageCount)
            {
                return;
            }

            _currentPage = page;

            // Ids on the new page that have no cached details; a non-null first element means at
            // least one is missing. Example: with 2 per page and only page 0 cached, moving to
            // page 1 requests both of its ids before drawing, because PresentsInCurrentPage
            // indexes _presentMap directly.
            var dismissIds = PresentIdsInCurrentPage.Except(_presentMap.Keys);
            if (dismissIds.FirstOrDefault() != null)
            {
                var request = new GetPresentsRequest(dismissIds.ToArray());
                CommunicateServer<GetPresentsResponse>(request, response =>
                {
                    foreach (var viewPresent in response.ViewPresents)
                    {
                        _presentMap[viewPresent.UserPresent.Id] = viewPresent;
                    }

                    _listWindow.Show(PresentsInCurrentPage);
                    RefreshPageCountLabel();
                });
            }
            else
            {
                _listWindow.Show(PresentsInCurrentPage);
                RefreshPageCountLabel();
            }
        }

        /// <summary>
        /// Ids of the page at _currentPage, sliced from the full list.
        /// </summary>
        List<string> PresentIdsInCurrentPage
        {
            get { return _allPresentIds.GetItems(_currentPage, _countPerPage); }
        }

        /// <summary>
        /// Needs every id on the page to be present in _presentMap, so it is read only after
        /// ChangePage has filled the gaps.
        /// </summary>
        List<ViewPresent> PresentsInCurrentPage
        {
            get { return PresentIdsInCurrentPage.Select(a => _presentMap[a]).ToList(); }
        }

        /// <summary>
        /// Receives every gift on the current page in one request.
        /// </summary>
        public void OnClickedReceiveButton()
        {
            Receive(PresentIdsInCurrentPage.ToArray());
        }

        void OnClickedReceiveButton(ViewPresent present)
        {
            Receive(present.UserPresent.Id);
        }

        void Receive(params string[] presentIds)
        {
            // An empty id array returns without sending a request, as when receive-all is pressed
            // with no gifts.
            if (presentIds.Length == 0)
            {
                return;
            }

            var request = new ReceiveRequest(presentIds);
            CommunicateServer<ReceiveResponse>(request, response =>
            {
                // The local lists change only after the server accepts the receive.
                foreach (var presentId in presentIds)
                {
                    _allPresentIds.Remove(presentId);
                    _presentMap.Remove(presentId);
                }

                // After removal the page may no longer exist. Example: 5 gifts at 2 per page gives
                // 3 pages; receiving the single gift on page 3 leaves 2, so the index moves back
                // to 1. With no gifts left there is still one page, so the empty first page is drawn.
                if (_currentPage >= PageCount)
                {
                    _currentPage = PageCount - 1;
                }
                ChangePage(_currentPage);

                // When the last gift is gone the empty state returns and the buttons are disabled,
                // matching the empty case in onWillAppear.
                if (_allPresentIds.Count == 0)
                {
                    _emptyTextObject.SetActive(true);
                    RefreshPageCountLabel();
                    _listWindow.SetInteractableButton(false);
                }

                // Card changes play their animation first. Its callback opens the unlocked story
                // sub-controller, and the confirmation appears when that finishes. Receiving 3
                // gifts reports 3 in the message on either path.
                if (response.UserModification != null && response.UserModification.CardDiffs.Count > 0)
                {
                    var callback = new Action(() =>
                    {
                        var storyParameter = UnlockedStoryController.GenerateParameter(
                            response.UserModification.UnlockedStories,
                            completion: () => {
                                ModalDialog.ShowOK("確認", presentIds.Length + "件のプレゼントを受け取りました");
                            });
                        AppApplication.AddSubController<UnlockedStoryController>(storyParameter, null);
                    });
                    var parameter = CardModificationAnimationSubController.GenerateParameter(response.UserModification, callback);
                    AppApplication.AddSubController<CardModificationAnimationSubController>(parameter, null);
                }
                else
                {
                    ModalDialog.ShowOK("確認", presentIds.Length + "件のプレゼントを受け取りました");
                }
            });
        }

        int PageCount
        {
            get { return PaginateUtil.GetPageCount(_allPresentIds.Count, _countPerPage); }
        }

        /// <summary>
        /// Shows the page as one-based, so with no gifts the label reads "1/1". The paging frame
        /// appears only when there is more than one page.
        /// </summary>
        public void RefreshPageCountLabel()
        {
            _pageText.text = (_currentPage + 1) + "/" + PageCount;
            _paginateFrame.SetActive(PageCount > 1);
        }
    }
}
