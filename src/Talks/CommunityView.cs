/*
 * Displays one community's responses as a thread and lets the user post text or stamps and remove
 * responses. Show fetches the first page and activates the view only in the reply. AppendResponses
 * adds newer responses at the bottom and raises the stored read marker, while PrependResponse puts
 * older ones at the top. _responses and _responseViews mirror the rows, and the scroll handler
 * pages from their first and last entries. OnDisable destroys the rows and empties both
 * collections.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Lorderix.API.Communities;
using Lorderix.Structures;
using System;
using GameKit;
using System.Linq;

namespace Lorderix.Talks
{
	public class CommunityView : MonoBehaviour
	{
		#region Serialize Fields

		[SerializeField]
		private Text _communityName;
		[SerializeField]
		private ScrollRect _responsesWindow;
		[SerializeField]
		private InputField _inputField;
		[SerializeField]
		private GameObject _responsePrefab;
		[SerializeField]
		private StampListView _stampListView;

		#endregion

		#region Public Methods

		/// <summary>
		/// Type of the list view that opened this one, taken from the argument passed to Show.
		/// </summary>
		public Type CameFromViewType { get; private set; }

		#endregion

		#region Private Methods

		private Community _community;
		/// <summary>
		/// Loaded responses in display order: index 0 is the top row and the last entry is the
		/// bottom row.
		/// </summary>
		private List<ViewCommunityResponse> _responses = new List<ViewCommunityResponse>();
		/// <summary>
		/// Row views keyed by response id, used to redraw a row after a removal reply.
		/// </summary>
		private Dictionary<string, Response> _responseViews = new Dictionary<string, Response>();
		/// <summary>
		/// True from a paging request until two seconds after its reply; the scroll handler does
		/// nothing while it is set.
		/// </summary>
		private bool _additionalLoading;

		private Toggle _toggle;
		private Toggle Toggle
		{
			get
			{
				return _toggle ?? (_toggle = GetComponent<Toggle>());
			}
		}

		private void Start ()
		{
			// Registered once here rather than in Show, so reopening the view doesn't stack
			// handlers.
			_responsesWindow.onValueChanged.AddListener(OnResponsesWindowChangedScroll);
		}

		public void Show (Community community, Type type)
		{
			// データ取得
			var request = new GetResponsesRequest(community.Id, null, null);
			AppSceneController.CommunicateServer<GetResponsesResponse>(request, response =>
			{
				// All state is set inside the reply, so nothing on screen changes until the server
				// answers.
				CameFromViewType = type;
				_community = community;
				_communityName.text = _community.Title;
				gameObject.SetActive(true);
				Toggle.isOn = true;
				AppendResponses(response.CommunityResponses);
			});
		}

		public void Hide ()
		{
			// Clears rows and lists directly; Unity also calls OnDisable when the next line
			// deactivates the object.
			OnDisable();
			gameObject.SetActive(false);
		}

		public void OnClickedStampButton ()
		{
			if (_stampListView.IsCachesAlive)
			{
				_stampListView.Show(OnClickedStampPostButton);
			}
			else
			{
				// スタンプ一覧取得
				var request = new GetStampsRequest();
				AppSceneController.CommunicateServer<GetStampsResponse>(request, response =>
				{
					_stampListView.Show(response.Stamps, OnClickedStampPostButton);
				});
			}
		}

		public void OnClickedPostButton ()
		{
			if (string.IsNullOrEmpty(_inputField.text))
			{
				return;
			}

			// Sends the newest loaded response with the post, or null when the thread is empty.
			var preResponse = _responses.Count > 0 ? _responses[_responses.Count - 1] : null;

			// 投稿
			var request = new PostRequest(_community.Id, preResponse, _inputField.text);
			AppSceneController.CommunicateServer<PostResponse>(request, response =>
			{
				_inputField.text = string.Empty;

				AppendResponses(response.NewResponses);
				// ClearScrollPos is run later through DelayMethod and moves the scrollbar to 0,
				// the bottom end where appended rows land.
				this.DelayMethod(ClearScrollPos, 2);
			});
		}

		public void OnClickedStampPostButton (Stamp stamp)
		{
			_stampListView.gameObject.SetActive(false);
			var preResponse = _responses.Count > 0 ? _responses[_responses.Count - 1] : null;

			// 投稿
			var request = new PostRequest(_community.Id, preResponse, stamp.Id);
			AppSceneController.CommunicateServer<PostResponse>(request, response =>
			{
				AppendResponses(response.NewResponses);
				this.DelayMethod(ClearScrollPos, 2);
			});
		}

		private void ClearScrollPos ()
		{
			_responsesWindow.verticalScrollbar.value = 0f;
		}

		private void AppendResponses (IEnumerable<ViewCommunityResponse> responses)
		{
			// Guards the read-marker step, since Max throws on an empty sequence.
			var responseAdded = false;
			// Sorted ascending by OrderNum and appended, so each row lands below the earlier ones.
			foreach (var communityResponse in responses.OrderBy(a => a.Response.OrderNum).ToArray())
			{
				responseAdded = true;
				_responses.Add(communityResponse);

				var item = Instantiate<GameObject>(_responsePrefab);
				item.transform.SetParent(_responsesWindow.content, false);

				var responseView = item.GetComponent<Response>();
				var id = communityResponse.Response.Id;
				responseView.Set(
					communityResponse.AuthorUserName
					, communityResponse.IconCardId
					, communityResponse.IconCardEvolved
					, communityResponse.IconCardSpecial
					, communityResponse.Message
					, communityResponse.Response
					, () => OnClickedRemoveButton(id)
				);
				_responseViews[communityResponse.Response.Id] = responseView;
			}

			if (responseAdded)
			{
				// ビューに表示されている最大OrderNumを既読に保存
				var maxOrderNum = responses.Max(a => a.Response.OrderNum);
				var map = Community.LoadMaxReadResponseOrderNumMap();
				int orderNum;
				map.TryGetValue(_community.Id, out orderNum);
				if (maxOrderNum > orderNum)
				{
					map[_community.Id] = maxOrderNum;
					Community.SaveMaxReadResponseOrderNumMap(map);

					LastReadTalkResponseOrderNum.SharedInstance.SetCommunityOrderNum(_community.Id, maxOrderNum);
				}
			}
		}

		/// <summary>
		/// Adds one older response at the top. Callers pass a batch in descending OrderNum, so 3, 2
		/// and 1 are inserted in turn and end as 1, 2, 3 above the existing rows. The read marker
		/// is left as it is.
		/// </summary>
		private void PrependResponse (ViewCommunityResponse response)
		{
			_responses.Insert(0, response);

			var item = Instantiate<GameObject>(_responsePrefab);
			item.transform.SetParent(_responsesWindow.content, false);
			item.transform.SetSiblingIndex(0);

			var responseView = item.GetComponent<Response>();
			responseView.Set(
				response.AuthorUserName,
				response.IconCardId,
				response.IconCardEvolved,
				response.IconCardSpecial,
				response.Message,
				response.Response,
				() => OnClickedRemoveButton(response.Response.Id)
			);
			_responseViews[response.Response.Id] = responseView;
		}

		private void OnClickedRemoveButton (string responseId)
		{
			var targetResponse = _responses.Find(a => a.Response.Id == responseId);
			if (targetResponse.Response.Removed)
			{
				return;
			}

			// 削除
			var request = new RemoveResponseRequest(_community.Id, responseId);
			AppSceneController.CommunicateServer<RemoveResponseResponse>(request, response =>
			{
				// Redraws the row from the server's copy with a null remove callback.
				_responseViews[response.Response.Response.Id].Set(
					response.Response.AuthorUserName
					, response.Response.IconCardId
					, response.Response.IconCardEvolved
					, response.Response.IconCardSpecial
					, response.Response.Message
					, response.Response.Response
					, null
				);
			});
		}

		private void OnResponsesWindowChangedScroll (Vector2 pos)
		{
			if (_additionalLoading)
			{
				return;
			}
			// 何も置かれていないときは追加読み込みはない
			if (_responses.Count == 0)
			{
				return;
			}

			// Over-scroll beyond 100 in either direction starts a page load; anything within that
			// range loads nothing.
			var overScrollRanges = _responsesWindow.GetOverScrollRanges();

			// 上下にある程度オーバースクロールしてたら追加読み込みリクエスト投げる
			if (overScrollRanges.y < -100f)
			{
				// Older page: requested relative to the first loaded response and prepended in the
				// reply.
				var firstResponse = _responses[0];
				var request = new GetResponsesRequest(_community.Id, firstResponse.Response.Id, null);
				Loading.SharedInstance.Show(Loading.LoadingViewType.Default);
				_additionalLoading = true;
				AppSceneController.CommunicateServer<GetResponsesResponse>(request, response =>
				{
					Loading.SharedInstance.Hide();
					foreach (var communityResponse in response.CommunityResponses.OrderByDescending(a => a.Response.OrderNum))
					{
						PrependResponse(communityResponse);
					}
					// Keeps the gate closed for two seconds after the reply, so over-scrolling in
					// that time is ignored.
					ActionChainManager.Create()
						.Wait(2f)
						.Add(() => { _additionalLoading = false; })
						.Execute()
						;
				});
			}
			else if (overScrollRanges.y > 100f)
			{
				// Newer page: requested relative to the last loaded response and appended, which
				// also updates the read marker.
				var lastResponse = _responses[_responses.Count - 1];
				var request = new GetResponsesRequest(_community.Id, null, lastResponse.Response.Id);
				Loading.SharedInstance.Show(Loading.LoadingViewType.Default);
				_additionalLoading = true;
				AppSceneController.CommunicateServer<GetResponsesResponse>(request, response =>
				{
					Loading.SharedInstance.Hide();
					AppendResponses(response.CommunityResponses);
					ActionChainManager.Create()
						.Wait(2f)
						.Add(() => _additionalLoading = false)
						.Execute()
						;
				});
			}
		}

		private void OnDisable ()
		{
			foreach (Transform child in _responsesWindow.content.transform)
			{
				Destroy(child.gameObject);
			}
			// Resets to the bottom, so the next thread opens at its newest responses.
			_responsesWindow.verticalNormalizedPosition = 0;

			_responseViews.Clear();
			_responses.Clear();
		}

		#endregion
	}
}
