/*
 * Card menu scene that leads to the card list, deck, mixer gacha and album scenes. It requests its
 * background and completes the transition at once. When it appears it points the tutorial finger
 * at the card button. While the user is in the tutorial the back button does nothing, so during
 * the tutorial this menu cannot be left that way.
 */
using GameKit;
using UnityEngine;
using UnityEngine.UI;
using Lorderix.API.Stories;
using Lorderix.Cards;
using Lorderix.Settings;
using Lorderix.Tutorials;
using System;

namespace Lorderix
{
    public class CardMenuController : AppSceneController
    {
        // =========================================================================
        #region MARK: - Public properties
        // =========================================================================

        public static string SceneName
        {
            get
            {
                return "CardMenu";
            }
        }

        protected override BgmType BGM { get { return BgmType.MyPage2; } }

        // =========================================================================
        #endregion
        #region MARK: - Scene Events
        // =========================================================================

        protected override void onWillAppear(ControllerParameter controllerParameter, Action<IControllerTransitionStatus> completion)
        {
          // No server request is made, so the transition completes right after the background is
          // requested.
          _background.RequestedAsset = AssetDictionary.GetFunctionBackgroundImage("card_index");

          if (completion != null)
          {
            completion(ControllerTransitionStatus.Completed);
          }
        }

        protected override void onAppear()
        {
            // The finger and the tutorial button are set up on every appearance; this method makes
            // no tutorial check of its own.
            _tutorialRoot.DisplayTutorialFinger(this._cardButton.gameObject, TutorialFingerType.DOWN, new Vector3(0f, 50f, 0f), 1.0f);
            _tutorialRoot.CreateTutorialButton(this._cardButton, true);
        }

        public void OnClickedCardButton()
        {
            // Each menu button switches with default arguments, unlike the back button, which
            // passes a full-screen loading view.
            AppApplication.SwitchController<CardController>();
        }

        public void OnClickedDeckButton()
        {
            AppApplication.SwitchController<DeckController>();
        }

        public void OnClickedMixerGachaButton()
        {
            AppApplication.SwitchController<MixerGachaController>();
        }

        public void OnClickedAlbumButton()
        {
            AppApplication.SwitchController<AlbumController>();
        }

        public override void OnClickedBackButton()
        {
            if (SingletonInstance<UserService>.SharedInstance.User.GameStatus.IsTutorial())
            {
                // During the tutorial the click is ignored.
                return;
            }
            AppApplication.SwitchController<MypageController>(new ControllerParameter(), null, null, Loading.LoadingViewType.FullScreen);
        }

        // =========================================================================
        #endregion
        #region MARk - Private properties and variables
        // =========================================================================

        [SerializeField] private TutorialRoot _tutorialRoot = null;
        [SerializeField] private AsyncTextureLoader _background = null;
        [SerializeField]
        private Button _cardButton;

        // =========================================================================
        #endregion
    }
}
