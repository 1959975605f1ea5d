/*
 * Album scene with two toggled views: a character list and the card list for one character. With a
 * parameter from GenerateParameter it opens straight on that character's cards and remembers where
 * the back button should lead. Without one it shows the character list and passes
 * ShowCharacterCardListView as its callback. The back button steps from the cards to the list to
 * CardMenuController, or to the character room of MypageController when that was the requested
 * next controller. A rule view is shown outside the tutorial until it has been closed once.
 */
using GameKit;
using UnityEngine;
using System;
using System.Collections.Generic;
using Lorderix.API.Albums;
using Lorderix.Albums;
using Lorderix.Tutorials;
using UnityEngine.UI;

namespace Lorderix
{
    public class AlbumController : AppSceneController
    {
        // =========================================================================
        #region MARK: - Public properties
        // =========================================================================

        public static string SceneName {
            get {
                return "Album";
            }
        }

        protected override BgmType BGM { get { return BgmType.MyPage2; } }

        // =========================================================================
        #endregion
        #region MARK: - Public methods
        // =========================================================================

        public static ControllerParameter GenerateParameter(int characterId, string characterName, Type nextControlType)
        {
            // The next controller type is stored by FullName so that onWillAppear can restore it
            // with Type.GetType. For example, GenerateParameter(5, name, typeof(MypageController))
            // opens character 5's cards and sends the back button to the character room.
            return new ControllerParameter()
            {
                { "character_id", characterId },
                { "character_name", characterName },
                { "next_controller_type", nextControlType.FullName },
            };
        }

        // =========================================================================
        #endregion
        #region MARK: - Scene Events
        // =========================================================================

        protected override void onWillAppear(ControllerParameter controllerParameter, Action<IControllerTransitionStatus> completion)
        {
            // A non-null parameter is read as if it carries all three keys written by
            // GenerateParameter.
            if (controllerParameter != null) {
                int characterId = controllerParameter.GetValue<int>("character_id");
                string characterName = controllerParameter.GetValue<string>("character_name");
                this.ShowCharacterCardListView(characterId, characterName);
                // Type.GetType resolves a name without an assembly only for types in the calling
                // assembly or mscorlib; otherwise it returns null, and the back button then falls
                // back to the character list.
                this._nextControllerType = Type.GetType(controllerParameter.GetValue<string>("next_controller_type"));
                this._nextControllerParameter = new ControllerParameter();
                // Only character_id is carried on; OnClickedBackButton copies it into the
                // MypageController parameter.
                this._nextControllerParameter.Add("character_id", characterId);
            } else {
                this._characterListView.Show(this.ShowCharacterCardListView);
                this._nextControllerType = null;
            }
            // Both views are registered so that SwitchView can toggle between them.
            this._toggleViews.Add(this._characterListView.gameObject);
            this._toggleViews.Add(this._characterCardListView.gameObject);

            if (completion != null) {
                completion(ControllerTransitionStatus.Completed);
            }
        }

        protected override void onAppear()
        {
            // The rule view appears only outside the tutorial and while the
            // "ReadAlbumControllerRule" preference is still false.
            if (!SingletonInstance<UserService>.SharedInstance.User.GameStatus.IsTutorial() && !PrefUtil.GetBool("ReadAlbumControllerRule", false))
            {
                var ruleViewGameObject = GameObject.Instantiate(this._ruleViewPrefab);
                ruleViewGameObject.transform.SetParent(this._canvas.transform, false);
                ruleViewGameObject.GetComponent<RuleView>().Show(Tutorial.Type.Album, 3, () => 
                    {
                        // The flag is set only inside the close callback, so the view reappears on
                        // later visits until that callback has run.
                        PrefUtil.SetBool("ReadAlbumControllerRule", true);
                        GameObject.Destroy(ruleViewGameObject);
                    });
            }
        }

        // =========================================================================
        #endregion
        #region MARK: - Private methods
        // =========================================================================

        private void ShowCharacterCardListView(int characterId, string characterName)
        {
            // SwitchView runs only in the success callback, so a failed request leaves the current
            // view unchanged.
            var request = new GetAlbumsByCharacterIdRequest(characterId);
            CommunicateServer<GetAlbumsByCharacterIdResponse>(request, response =>
                {
                    SwitchView(_characterCardListView.gameObject);
                    _characterCardListView.Show(response, characterName);
                });
        }

        public override void OnClickedBackButton()
        {
            // The active view decides the step back; if neither view is active the click does
            // nothing.
            if (_characterListView.isActiveAndEnabled) {
                AppApplication.SwitchController<CardMenuController>();
            }
            else if (_characterCardListView.isActiveAndEnabled) {
                if (_nextControllerType == typeof(MypageController)) {
                    var mypageControllerParam = MypageController.GenerateParameter(MypageController.ViewType.CharacterRoom);
                    // The entries of _nextControllerParameter, which hold character_id, are merged
                    // into the parameter built for the character room view.
                    foreach(var kvp in _nextControllerParameter)
                    {
                        mypageControllerParam.Add(kvp.Key, kvp.Value);
                    }
                    AppApplication.SwitchController<MypageController>(mypageControllerParam);
                }
                else {
                    SwitchView(this._characterListView.gameObject);
                }
            }
            else {
                // Nop
            }
        }

        private void SwitchView(GameObject view)
        {
            foreach(var gameObject in this._toggleViews)
            {
                // Activates only the given view and deactivates every other registered one.
                gameObject.SetActive(gameObject == view);
            }
        }

        // =========================================================================
        #endregion
        #region MARK: - Private properties and variables
        // =========================================================================

        [SerializeField] private Lorderix.Albums.CharacterListView _characterListView = null;
        [SerializeField] private Lorderix.Albums.CharacterCardListView _characterCardListView = null;
        [SerializeField] private GameObject _ruleViewPrefab = null;
        [SerializeField] private GameObject _canvas;
        private HashSet<int> _partyCardIds;
        /// <summary>
        /// Stays null when the scene was opened without a parameter.
        /// </summary>
        private Type _nextControllerType = null;
        private ControllerParameter _nextControllerParameter;
        private List<GameObject> _toggleViews = new List<GameObject>();

        // =========================================================================
        #endregion
    }

}
