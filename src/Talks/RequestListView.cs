/*
 * Manages friend requests in two modes that share one scroll list: rows keyed by RequestorId with
 * accept and decline actions, or rows keyed by RequesteeId with a cancel action. Show always opens
 * the requestor mode with the data it is given; the two button handlers refetch from the server
 * and rebuild. Each rebuild clears the list and _listItems, which maps a user id to its row so a
 * server reply can destroy the right one. _requestorOffCount drives a badge for requestor rows
 * still waiting.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Lorderix.Structures;
using Lorderix.API.Friendships;

namespace Lorderix.Talks
{
    public class RequestListView : MonoBehaviour
    {
        [SerializeField]
        private ScrollRect _scrollRect = null;

        [SerializeField]
        private GameObject _requesteeItemPrefab = null;

        [SerializeField]
        private GameObject _requestorItemPrefab = null;

        [SerializeField]
        private GameObject _requesteeOn = null;

        [SerializeField]
        private GameObject _requestorOn = null;

        [SerializeField]
        private Text _requestorOffCountText = null;

        /// <summary>
        /// Set from the requestor map's count and lowered by one on each accepted or declined
        /// request.
        /// </summary>
        private int _requestorOffCount;
        /// <summary>
        /// Rows keyed by RequesteeId or RequestorId depending on the mode; Dictionary.Add throws if
        /// a map holds two requests with the same id.
        /// </summary>
        private Dictionary<string, GameObject> _listItems = new Dictionary<string, GameObject>();
        private Toggle _toggle;
        private Toggle Toggle => _toggle ?? (_toggle = GetComponent<Toggle>());

        public void Show(Dictionary<ViewUser, UserFriendshipRequest> userRequestMap)
        {
            gameObject.SetActive(true);
            Toggle.isOn = true;

            ShowRequestor(userRequestMap);
        }

        private void ShowRequestee(Dictionary<ViewUser, UserFriendshipRequest> userRequestMap)
        {
            _requesteeOn.SetActive(true);
            _requestorOn.SetActive(false);
            // Clearing first keeps rows and keys of the other mode out of this one.
            RemoveListItems();

            foreach (var viewUser in userRequestMap)
            {
                var item = Instantiate(_requesteeItemPrefab);
                item.transform.SetParent(_scrollRect.content, false);
                var requesteeItem = item.GetComponent<RequesteeListItem>();
                var user = viewUser.Key;
                var request = viewUser.Value;
                requesteeItem.Show(request, user,() =>
                {
                    OnClickedRequesteeCancel(request);
                });
                _listItems.Add(request.RequesteeId, item);
            }
        }

        private void OnClickedRequesteeCancel(UserFriendshipRequest userFriendShipRequest)
        {
            // Read before the dialog so the reply handler can find the row after confirmation and
            // the server round trip.
            var requesteeId = userFriendShipRequest.RequesteeId;

            // Cancelling needs Yes in the confirmation; No returns with no request sent.
            ModalDialog.ShowYesNo("確認", "本当にキャンセルしていいですか？", (submitted) => 
            {
                if (!submitted)
                {
                    return;
                }

                var deleteRequestRequest = new DeleteRequestRequest(userFriendShipRequest);
                AppSceneController.CommunicateServer<DeleteRequestResponse>(deleteRequestRequest, (response) =>
                {
                    // The row and its map entry go only after the server confirms the deletion.
                    var child = _listItems[requesteeId].gameObject;
                    _listItems.Remove(requesteeId);
                    Destroy(child);
                });
            }, ModalDialog.SizeType.S);
        }

        public void OnClickedRequesteeButton()
        {
            var getRequesteesRequest = new GetRequesteesRequest();
            AppSceneController.CommunicateServer<GetRequesteesResponse>(getRequesteesRequest, (response) => 
            {
                ShowRequestee(response.UserRequestMap);
            });
        }

        private void ShowRequestor(Dictionary<ViewUser, UserFriendshipRequest> userRequestMap)
        {
            _requesteeOn.SetActive(false);
            _requestorOn.SetActive(true);
            RemoveListItems();

            foreach (var viewUser in userRequestMap)
            {
                var item = Instantiate(_requestorItemPrefab);
                item.transform.SetParent(_scrollRect.content, false);
                var requestorItem = item.GetComponent<RequestorListItem>();
                var user = viewUser.Key;
                var request_ = viewUser.Value;
                requestorItem.Show(request_, user, () =>
                {
                    OnClickedRequestorYes(request_);
                },
                () =>
                {
                    OnClickedRequestorNo(request_);
                });
                _listItems.Add(request_.RequestorId, item);
            }

            // The badge count is reset to the full number of requests on every rebuild of this
            // mode.
            _requestorOffCount = userRequestMap.Count;
            RefreshRequestorOffCount();
        }

        private void RefreshRequestorOffCount()
        {
            // The count text's parent is hidden at zero: with 3 requests the badge shows 3, and
            // once all three are accepted or declined it is hidden.
            _requestorOffCountText.transform.parent.gameObject.SetActive(_requestorOffCount > 0);
            _requestorOffCountText.text = _requestorOffCount.ToString();
        }

        private void OnClickedRequestorYes(UserFriendshipRequest userFriendShipRequest)
        {
            var requestorId = userFriendShipRequest.RequestorId;
            var acceptRequestRequest = new AcceptRequestRequest(userFriendShipRequest);
            // Accepting sends at once with no confirmation, unlike declining; the row goes, a
            // notice is shown and the badge drops by one.
            AppSceneController.CommunicateServer<AcceptRequestResponse>(acceptRequestRequest, (response) =>
            {
                var child = _listItems[requestorId].gameObject;
                _listItems.Remove(requestorId);
                Destroy(child);
                ModalDialog.ShowOK("確認", "フレンドに追加しました");
                _requestorOffCount--;
                RefreshRequestorOffCount();
            });
        }

        private void OnClickedRequestorNo(UserFriendshipRequest userFriendShipRequest)
        {
            var requestorId = userFriendShipRequest.RequestorId;

            // Declining sends the same delete request as cancelling, after Yes in a dialog.
            ModalDialog.ShowYesNo("確認", "本当に断りますか？", (submitted) => 
            {
                if (!submitted)
                {
                    return;
                }

                var deleteRequestRequest = new DeleteRequestRequest(userFriendShipRequest);
                AppSceneController.CommunicateServer<DeleteRequestResponse>(deleteRequestRequest, (response) =>
                {
                    var child = _listItems[requestorId].gameObject;
                    _listItems.Remove(requestorId);
                    Destroy(child);
                    _requestorOffCount--;
                    RefreshRequestorOffCount();
                });
            }, ModalDialog.SizeType.S);
        }

        public void OnClickedRequestorButton()
        {
            var getRequestorsRequest = new GetRequestorsRequest(null);
            AppSceneController.CommunicateServer<GetRequestorsResponse>(getRequestorsRequest, (response) =>
            {
                ShowRequestor(response.UserRequestMap);
            });
        }

        private void RemoveListItems()
        {
            foreach (Transform child in _scrollRect.content)
            {
                Destroy(child.gameObject);
            }
            // The id map is cleared with the rows, so later lookups see only the current mode.
            _listItems.Clear();
        }

        private void OnDisable()
        {
            RemoveListItems();
        }
    }
}
