/*
 * Scene controller for the Talk screen, which switches among friend, community, search and request
 * lists through upper-menu toggles. Each Show method sends one server request and hands the
 * response to the matching view. onWillAppear loads the community list before the scene completes
 * its transition, and onAppear then may show a rule popup and wires the community list toggle. The
 * back button closes the topmost open layer in a fixed priority order and otherwise falls back to
 * the my page scene.
 */
using System;
using System.Linq;
using GameKit;
using Lorderix.API.Communities;
using Lorderix.API.Friendships;
using Lorderix.Structures;
using Lorderix.Talks;
using Lorderix.Tutorials;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix
{
    public class TalkController : AppSceneController
    {
        // ページ上部メニュー
        [SerializeField] FriendListView _friendListView; //  フレンドリスト
        [SerializeField] FollowCommunityListView _followCommunityListView; // フォローしているコミュニティリスト
        [SerializeField] FriendSearchView _friendSearchView; // フレンド検索
        [SerializeField] CommunityListView _communityListView; // コミュニティリスト
        [SerializeField] RequestListView _applyListView; // フレンド申請リスト

        // 各フレンド / コミュニティ
        [SerializeField] CommunityView _communityView;
        [SerializeField] FriendChatView _friendChatView;

        [SerializeField] NewTalkPopup _newTalkPopup;
        [SerializeField] StampListView _stampListView; // スタンプリスト
        [SerializeField] Toggle _communityListToggle;  // コミュニティリストボタン
        [SerializeField] Toggle _communityViewToggle;  // コミュニティ
        [SerializeField] Toggle _friendChatViewToggle;  // チャット

        /// <summary>
        /// Instantiated under _canvas in onAppear to show the rule popup.
        /// </summary>
        [SerializeField] GameObject _ruleViewPrefab;	// チュートリアル用
        [SerializeField] GameObject _canvas;			//　チュートリアル用

        public static string SceneName
        {
            get
            {
                return "Talk";
            }
        }

        protected override BgmType BGM
        {
            get
            {
                return BgmType.MyPage2;
            }
        }

        protected override void onWillAppear(ControllerParameter controllerParameter, Action<IControllerTransitionStatus> completion)
        {
            // Completion is reported only after the index response arrives and the community list
            // is shown. completion is also handed to CommunicateServerOnWillAppear itself.
            CommunicateServerOnWillAppear<IndexResponse>(new IndexRequest(), response =>
            {
                // The list receives the ids of followed communities, taken from the keys of
                // FollowingCommunityLastResponseMap, together with all communities in the
                // response.
                _communityListView.Show(response.FollowingCommunityLastResponseMap.Keys.ToList(), response.Communities);
                // Marks the community list toggle as selected to match the list just shown.
                _communityListToggle.isOn = true;
                if(completion != null) completion(ControllerTransitionStatus.Completed);
            }, completion);
        }

        protected override void onAppear()
        {
            // The popup appears only outside the tutorial and only until ReadTalkControllerRule is
            // saved as true. That flag is saved when the popup is closed, and closing also
            // destroys the instance.
            if(GameStatusExtentions.IsTutorial(SingletonInstance<UserService>.SharedInstance.User.GameStatus) == false
                && PrefUtil.GetBool("ReadTalkControllerRule",false) == false)
            {
                // 未チュートリアルの時はポップアップ出す
                GameObject obj = UnityEngine.Object.Instantiate(_ruleViewPrefab);
                obj.transform.SetParent(_canvas.transform,false);
                obj.GetComponent<RuleView>().Show(Lorderix.Tutorial.Type.Community , 4 ,
                    () =>
                    {
                        PrefUtil.SetBool("ReadTalkControllerRule",true);
                        UnityEngine.Object.Destroy(obj);
                    });
            }
            // Once the scene is visible, turning the community list toggle on reloads the list
            // through OnClickedUpperMenuCommunityListToggle.
            _communityListToggle.onValueChanged.AddListener(OnClickedUpperMenuCommunityListToggle);
        }

        // 戻るボタン
        public override void OnClickedBackButton()
        {
            // Checks run from the top layer down: new-talk popup, stamp list, community view, then
            // friend chat. Only the first active one is closed per press.
            if(_newTalkPopup.isActiveAndEnabled)
            {
                _newTalkPopup.gameObject.SetActive(false);
            }
            else if(_stampListView.isActiveAndEnabled)
            {
                _stampListView.OnClickedBackButton();
            }
            else if(_communityView.isActiveAndEnabled)
            {
                // CameFromViewType records which list opened the community view, so back returns
                // to the full community list or to the followed list accordingly.
                if(_communityView.CameFromViewType == _communityListView.GetType())
                {
                    _communityView.Hide();
                    _communityViewToggle.isOn = false;
                    ShowCommunityList();
                }
                else
                {
                    _communityView.Hide();
                    _communityViewToggle.isOn = false;
                    ShowFollowingCommunityList();
                }
            }
            else if(_friendChatView.isActiveAndEnabled)
            {
                _friendChatView.Hide();
                _friendChatViewToggle.isOn = false;
                ShowFriendList();
            }
            else
            {
                // With nothing open, leaves the Talk scene for the my page scene behind a
                // full-screen loading view.
                AppApplication.SwitchController<MypageController>(new ControllerParameter(), null, null, Loading.LoadingViewType.FullScreen);
            }
        }
        
        // フレンドリスト表示
        public void OnClickedUpperMenuFriendListToggle(bool enable)
        {
            // Toggles also fire with false when they are deselected, so only the newly selected
            // one loads data.
            if(enable)
            {
                ShowFriendList();
            }
        }

        // フォローしているコミュニティリストを表示
        public void OnClickedUpperMenuFollowedCommunityListToggle(bool enable)
        {
            if(enable)
            {
                ShowFollowingCommunityList();
            }
        }

        // フレンド検索表示
        public void OnClickedUpperMenuFriendSearchToggle(bool enable)
        {
            if(enable)
            {
                ShowFriendSearch();
            }
        }

        // コミュニティリスト表示
        public void OnClickedUpperMenuCommunityListToggle(bool enable)
        {
            if(enable)
            {
                ShowCommunityList();
            }
        }

        // フレンド申請表示
        public void OnClickedUpperMenuApplyToggle(bool enable)
        {
            if(enable)
            {
                ShowApplyList();
            }
        }

        // フレンドリスト取得
        void ShowFriendList()
        {
            // Each Show method issues a fresh request, so a list is reloaded from the server every
            // time its tab is selected.
            var req = new GetFriendUsersRequest();
            CommunicateServer<GetFriendUsersResponse>(req, response =>
            {
                _friendListView.Show(response.FriendLastResponseMap);
            });
        }

        // フォローしてるコミュニティを表示
        void ShowFollowingCommunityList()
        {
            var req = new GetFollowingCommunitiesRequest();
            CommunicateServer<GetFollowingCommunitiesResponse>(req, response =>
            {
                _followCommunityListView.Show(response.FollowingCommunities);
            });
        }

        // フレンド検索
        void ShowFriendSearch()
        {
            var req = new GetRecommendUsersRequest();
            CommunicateServer<GetRecommendUsersResponse>(req, response =>
            {
                _friendSearchView.Show(response.ViewUsers);
            });
        }

        // コミュニティリスト
        void ShowCommunityList()
        {
            var req = new IndexRequest();
            CommunicateServer<IndexResponse>(req, response =>
            {
                // Repeats the request made in onWillAppear, so reselecting the tab or returning
                // from a community view refreshes the list.
                _communityListView.Show(response.FollowingCommunityLastResponseMap.Keys.ToList(), response.Communities);
            });
        }

        // フレンド申請
        void ShowApplyList()
        {
            var req = new GetRequestorsRequest(null);
            CommunicateServer<GetRequestorsResponse>(req, response =>
            {
                _applyListView.Show(response.UserRequestMap);
            });
        }
    }
}
