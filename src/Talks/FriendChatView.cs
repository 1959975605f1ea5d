/*
 * Runs a one-to-one chat with a friend. Show fetches the room's messages through
 * AppSceneController.CommunicateServer and fills the view inside the reply callback. Posting text
 * or a stamp, removing a message and paging on over-scroll each send a request and pass the
 * returned responses to AppendResponses. AppendResponses builds every message view, records it in
 * _responses and _responseViews, and advances _lastResponse, which later post and page requests
 * send to the server. OnDisable tears all of this down, so each Show starts from an empty window.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Lorderix.Talks;
using Lorderix.Structures;
using Lorderix.API;
using Lorderix.API.Chats;
using Lorderix.API.Communities;
using IndexRequest = Lorderix.API.Chats.IndexRequest;
using IndexResponse = Lorderix.API.Chats.IndexResponse;
using PostRequest = Lorderix.API.Chats.PostRequest;
using PostResponse = Lorderix.API.Chats.PostResponse;
using RemoveResponseResponse = Lorderix.API.Chats.RemoveResponseResponse;

namespace Lorderix.Talks
{
    public class FriendChatView : MonoBehaviour
    {
        [SerializeField]
        private Text _roomTitle = null;

        [SerializeField]
        private ScrollRect _responsesWindow = null;

        [SerializeField]
        private InputField _inputField = null;

        [SerializeField]
        private GameObject _responsePrefab = null;

        [SerializeField]
        private StampListView _stampListView = null;

        private List<ViewChatResponse> _responses = new List<ViewChatResponse>();
        /// <summary>
        /// Message views keyed by Response.Id, so a removal reply can find and redraw its view; a
        /// repeated id overwrites the earlier entry.
        /// </summary>
        private Dictionary<string, Response> _responseViews = new Dictionary<string, Response>();
        private User _targetUser;

        /// <summary>
        /// Last response handed to AppendResponses; post and page requests send it along with the
        /// target user.
        /// </summary>
        private ViewChatResponse _lastResponse;
        /// <summary>
        /// True while a page request is in flight and for a short wait after it, so scroll events
        /// in that time start no new request.
        /// </summary>
        private bool _additionalLoading;

        private Toggle _toggle;
        private Toggle Toggle => _toggle ?? (_toggle = GetComponent<Toggle>());

        private void Start()
        {
            _responsesWindow.onValueChanged.AddListener(OnResponsesWindowChangedScroll);
        }

        public void Show(User user)
        {
            var indexRequest = new IndexRequest(user.Id);
            // Nothing changes until the server replies; the target user, title, input limit and
            // messages are all set in the callback.
            AppSceneController.CommunicateServer<IndexResponse>(indexRequest, (response) =>
            {
                _targetUser = user;
                _roomTitle.text = user.Name;
                gameObject.SetActive(true);
                Toggle.isOn = true;
                _responses = response.Responses;
                _inputField.characterLimit = response.MaxMessageLength;

                AppendResponses(_responses);
            });
        }

        public void Hide()
        {
            OnDisable();
            gameObject.SetActive(false);
        }

        public void OnClickedStampButton()
        {
            // Uses the stamp list's cached stamps while they are alive, otherwise fetches them
            // first; either way, picking a stamp goes to OnClickedStampPostButton.
            if (_stampListView.IsCachesAlive)
            {
                _stampListView.Show(OnClickedStampPostButton);
            }
            else
            {
                // Get Stamps
                var getStampsRequest = new GetStampsRequest();
                AppSceneController.CommunicateServer<GetStampsResponse>(getStampsRequest, (response) =>
                {
                    _stampListView.Show(response.Stamps, OnClickedStampPostButton);
                });
            }
        }

        public void OnClickedPostButton()
        {
            if (string.IsNullOrEmpty(_inputField.text))
            {
                return;
            }

            var postRequest = new PostRequest(_targetUser.Id, _lastResponse, _inputField.text);

            AppSceneController.CommunicateServer<PostResponse>(postRequest, (response) =>
            {
                // The input is cleared only in the success callback, after the server accepts the
                // post.
                _inputField.text = string.Empty;

                AppendResponses(response.Responses);
                // The scroll reset is deferred through DelayMethod with 2, so it runs after the
                // new views have been parented into the content.
                MonoBehaviourUtil.DelayMethod(this, () => 
                {
                    ClearScrollPos();
                }, 2);
            });
        }

        public void OnClickedStampPostButton(Stamp stamp)
        {
            _stampListView.gameObject.SetActive(false);

            // Same request type as a text post, built with the stamp's id instead of text; the
            // input field is left as it is.
            var postRequest = new PostRequest(_targetUser.Id, _lastResponse, stamp.Id);

            AppSceneController.CommunicateServer<PostResponse>(postRequest, (response) =>
            {
                AppendResponses(response.Responses);

                MonoBehaviourUtil.DelayMethod(this, () => 
                {
                    ClearScrollPos();
                }, 2);
            });
        }

        private void ClearScrollPos()
        {
            _responsesWindow.verticalScrollbar.value = 0;
        }

        /// <summary>
        /// Sorts each batch by OrderNum ascending before building views: for a batch with OrderNum
        /// 7, 5 and 6, views are added 5, 6, 7 and _lastResponse ends on 7. Each view is parented
        /// to the scroll content, filled, given a remove callback and registered by id.
        /// </summary>
        private void AppendResponses(IEnumerable<ViewChatResponse> responses)
        {
            foreach (var response in responses.OrderBy(a => a.Response.OrderNum))
            {
                _responses.Add(response);
                var responseView = Instantiate(_responsePrefab);
                responseView.transform.SetParent(_responsesWindow.content, false);
                var responseComponent = responseView.GetComponent<Response>();
                var response_ = response;
                responseComponent.Set(
                    response.AuthorUserName,
                    response.IconCardId,
                    response.IconCardEvolved,
                    response.IconCardSpecial,
                    response.Message,
                    response.Response,
                    () =>
                    {
                        OnClickedRemoveButton(response_);
                    });

                _responseViews[response.Response.Id] = responseComponent;
                _lastResponse = response_;

                // Called for every appended message, so after the loop the room's stored order
                // number is that of the batch's last message.
                GameKit.SingletonInstance<LastReadTalkResponseOrderNum>.SharedInstance.SetChatOrderNum(_lastResponse.Response.RoomId, _lastResponse.Response.OrderNum);
            }
        }

        private void OnClickedRemoveButton(ViewChatResponse chatResponse)
        {
            var removeRequestRequest = new RemoveRequestRequest(chatResponse.Response);

            AppSceneController.CommunicateServer<RemoveResponseResponse>(removeRequestRequest, (response) =>
            {
                // The view is found by the id in the reply and redrawn from the reply's data, with
                // null passed in place of the remove action.
                _responseViews[response.Response.Response.Id].Set(
                    response.Response.AuthorUserName,
                    response.Response.IconCardId,
                    response.Response.IconCardEvolved,
                    response.Response.IconCardSpecial,
                    response.Response.Message,
                    response.Response.Response,
                    null);
            });
        }

        private void OnResponsesWindowChangedScroll(Vector2 pos)
        {
            if (_additionalLoading)
            {
                return;
            }

            if (_responses.Count == 0)
            {
                return;
            }

            // A page is requested only when the y over-scroll range from GetOverScrollRanges
            // exceeds 100: 120 triggers it, 80 does not.
            var overScrollRanges = _responsesWindow.GetOverScrollRanges();
            if (overScrollRanges.y > 100)
            {
                var getMessagesRequest = new GetMessagesRequest(_targetUser.Id, _lastResponse);
                _additionalLoading = true;
                AppSceneController.CommunicateServer<GetMessagesResponse>(getMessagesRequest, (response) =>
                {
                    AppendResponses(response.Responses);
                    // The flag is cleared only after the chain's Wait(2), so scroll events right
                    // after the new views appear are still ignored.
                    GameKit.ActionChainManager
                        .Create()
                        .Wait(2)
                        .Add(() =>
                        {
                            _additionalLoading = false;
                        })
                        .Execute();
                });
            }
        }

        private void OnDisable()
        {
            // Unity defers Destroy to the end of the frame, so every child is still enumerated
            // while this loop runs.
            foreach (Transform child in _responsesWindow.content)
            {
                Destroy(child.gameObject);
            }
            _responsesWindow.verticalNormalizedPosition = 0;
            _responseViews.Clear();
            _responses.Clear();
        }
    }
}
