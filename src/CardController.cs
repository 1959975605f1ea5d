/*
 * Card list scene. It fetches the card index, passes the cards, all deck card ids and the maximum
 * save count to the list view, and then completes the transition. During the tutorial it points a
 * long-press finger at the list's top item button. The back button returns to CardMenuController
 * with a full-screen loading view.
 */
using GameKit;
using UnityEngine;
using Lorderix.Cards;
using Lorderix.Tutorials;
using Lorderix.Structures;
using UnityEngine.UI;
using System;
using Lorderix.API.Cards;

namespace Lorderix
{
    public class CardController : AppSceneController
    {
        // =========================================================================
        #region MARK: - Public properties
        // =========================================================================

        public static string SceneName
        {
            get
            {
                return "Card";
            }
        }

        protected override BgmType BGM { get { return BgmType.MyPage2; } }

        // =========================================================================
        #endregion
        #region MARK: - Scene Events
        // =========================================================================

        protected override void onWillAppear(ControllerParameter controllerParameter, Action<IControllerTransitionStatus> completion)
        {
          var request = new IndexRequest();
          this.CommunicateServerOnWillAppear<IndexResponse>(request, response =>
          {
            // Here the list is filled before completion is called, so the view is populated by the
            // time the transition finishes; a failed request reports Failed through
            // CommunicateServerOnWillAppear instead.
            var allDeckCardIds = response.AllDeckCardIds.ToArray();

            _cardListView.Show(response.Cards, allDeckCardIds, response.MaxSaveCardCount);
            if (completion != null)
            {
              completion(ControllerTransitionStatus.Completed);
            }
          }, completion);
        }

        protected override void onAppear()
        {
            // The finger relies on the list filled in onWillAppear, so this runs in onAppear,
            // after that completion.
            if (SingletonInstance<UserService>.SharedInstance.User.GameStatus.IsTutorial()) {
                var cardButton = this._cardListView.GetTopItemButton();
                _tutorialRoot.DisplayTutorialFingerLongPush(cardButton.gameObject, TutorialFingerType.DOWN, new Vector3(0f, 0f, 0f), 1.0f);
                // The tutorial button is tied to the same button's LongPress component, so the
                // finger and the gesture point at one item.
                _tutorialRoot.CreateTutorialButtonLongPress(cardButton.GetComponent<LongPress>());
            }
        }

        public override void OnClickedBackButton()
        {
            // Returns to the card menu with a full-screen loading view.
            AppApplication.SwitchController<CardMenuController>(new ControllerParameter(), null, null, Loading.LoadingViewType.FullScreen);
        }

        // =========================================================================
        #endregion
        #region MARK: - Private properties and variables
        // =========================================================================

        [SerializeField] private CardListView _cardListView = null;
        [SerializeField] private TutorialRoot _tutorialRoot = null;

        // =========================================================================
        #endregion
    }

}
