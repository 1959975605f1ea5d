/*
 * A one-to-one chat with a fixed target user. On appearing it fetches the history, keeps the last
 * response to send with the next post, limits input length and renders each message. Posting sends
 * the text and appends what the server returns. Messages are de-duplicated by id; a message
 * starting with "asset:" shows as an image from the AssetManager. A stamp picker builds sixty
 * image buttons that post their asset code and close the picker.
 */
using System;
using System.Collections.Generic;
using System.Text;
using GameKit;
using Lorderix.API.Chats;
using Lorderix.Structures;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Lorderix
{
    public class UserChatSampleController : AppSceneController
	{
		public static string SceneName { get { return "UserChatSampleController"; } }
        protected override BgmType BGM { get { return BgmType.None; } }

        [SerializeField]
        private ScrollRect _chatWindow;
        [SerializeField]
        private InputField _inputField;
        [SerializeField]
        private Text _textLength;
        [SerializeField]
        private GameObject _textMessagePrefab;
        [SerializeField]
        private GameObject _imageMessagePrefab;

        [SerializeField]
        private GameObject _stampModal;
        [SerializeField]
        private ScrollRect _stampWindow;
        [SerializeField]
        private GameObject _stampWindowItemPrefab;

        private string _targetUserId = "fuga";
        private ViewChatResponse _lastResponse;
        /// <summary>
        /// Ids of every message already rendered; AppendLog skips any id found here, so overlapping
        /// server replies add no duplicate lines.
        /// </summary>
        private Dictionary<string, ITalkResponse> _receivedMessages = new Dictionary<string, ITalkResponse>();
        private int _maxTextLength;

		public override void OnClickedBackButton()
        {
        }
        
		protected override void onWillAppear(ControllerParameter controllerParameter, Action<IControllerTransitionStatus> completion)
        {
            var request = new IndexRequest(_targetUserId);
            CommunicateServerOnWillAppear<IndexResponse>(request, (response) =>
            {
                _lastResponse = response.LastResponse;
                AppendLog(response.Responses);
                completion(ControllerTransitionStatus.Completed);

                // characterLimit caps typing at the server's maximum, and the same value is shown
                // in the counter.
                _maxTextLength = response.MaxMessageLength;
                _inputField.characterLimit = _maxTextLength;
            }, completion);

            // Added outside the callback, so typing before the history arrives shows a maximum of
            // 0 in the counter.
            _inputField.onValueChange.AddListener(OnChangedValue);
        }

        public void OnClickedPostButton()
        {
            var text = _inputField.text;
            Post(text);
        }

        private void Post(string text)
        {
            // Null or empty text sends nothing; whitespace-only text is still posted.
            if (string.IsNullOrEmpty(text)) { return; }

            var request = new PostRequest(_targetUserId, _lastResponse, text);
            CommunicateServer<PostResponse>(request, (response) =>
            {
                _inputField.text = string.Empty;

                // A null LastResponse keeps the previous one, so the next post still has a value
                // to send.
                if (response.LastResponse != null)
                {
                    _lastResponse = response.LastResponse;
                }
                AppendLog(response.Responses);
            });
        }

        private void OnChangedValue(string text)
        {
            _textLength.text = text.Length.ToString() + " / " + _maxTextLength.ToString();
        }

        private void AppendLog(List<ViewChatResponse> messages)
        {
            foreach (var message in messages)
            {
                // Ids are added before rendering, so a repeated id within the same list is skipped
                // too.
                if (_receivedMessages.ContainsKey(message.Response.Id))
                {
                    continue;
                }
                    
                _receivedMessages.Add(message.Response.Id, message.Response);

                // Example: "asset:images/x" drops the six-character prefix and loads asset code
                // "images/x" as an image entry; any other text becomes a three-line text entry.
                if (message.Message.StartsWith("asset:"))
                {
                    var assetCode = message.Message.Substring("asset:".Length);
                    var asset = SingletonInstance<AssetManager>.SharedInstance.GetAsset(assetCode);
                    AppendLog(asset);
                    continue;
                }

                var sb = new StringBuilder();
                // The lines are the author's user id with a label, the message, then UpdatedAt in
                // its default string form.
                sb.AppendLine(message.Response.AuthorUserId + "さんの発言：");
                sb.AppendLine(message.Message);
                sb.Append(message.Response.UpdatedAt.ToString());
                AppendLog(sb.ToString());
            }
        }

        private void AppendLog(string message)
        {
            // SetParent keeps world values by default, so rotation and scale are reset after
            // reparenting into the scroll content.
            var item = Instantiate(_textMessagePrefab);
            item.transform.SetParent(_chatWindow.content);
            item.transform.localRotation = Quaternion.identity;
            item.transform.localScale = Vector2.one;

            var text = item.GetComponent<Text>();
            text.text = message;
        }

        private void AppendLog(Asset asset)
        {
            var item = Instantiate(_imageMessagePrefab);
            item.transform.SetParent(_chatWindow.content);
            item.transform.localRotation = Quaternion.identity;
            item.transform.localScale = Vector2.one;

            var layout = item.GetComponent<LayoutElement>();

            // The image is sized only when the sprite arrives: width 128, height scaled by the
            // sprite's aspect, e.g. a 256x512 sprite gets 128x256.
            asset.GetMainAssetAsync<Sprite>((sprite) =>
            {
                var text = item.GetComponent<Image>();
                text.sprite = sprite;

                layout.preferredWidth = 128f;
                layout.preferredHeight = layout.preferredWidth * sprite.rect.height / sprite.rect.width;
            });
        }

        public void OnClickedShowStampModalWindow()
        {
            _stampModal.SetActive(true);

            // i runs from 1 to 60, so sixty items are built, each requesting the asset code made
            // from its index.
            for (var i = 1; i < 61; i++)
            {
                var item = Instantiate(_stampWindowItemPrefab);
                item.transform.SetParent(_stampWindow.content);
                item.transform.localRotation = Quaternion.identity;
                item.transform.localScale = Vector3.one;

                var assetCode = "images/cards/default/" + i + ".jpg.unity3d";
                var asset = SingletonInstance<AssetManager>.SharedInstance.GetAsset(assetCode);
                asset.GetMainAssetAsync<Sprite>((sprite) =>
                {
                    // The sprite may arrive after the picker closed and destroyed the item;
                    // Unity's null check on a destroyed object skips it.
                    if (item)
                    {
                        item.GetComponent<Image>().sprite = sprite;
                    }
                });

                var button = item.GetComponent<Button>();
                // assetCode is declared inside the loop, so each lambda captures its own value.
                button.onClick.AddListener(() =>
                {
                    Post("asset:" + assetCode);
                    OnCanceledStampModalWindow();
                });
            }
        }

        public void OnCanceledStampModalWindow()
        {
            _stampModal.SetActive(false);
            // Destroying the children empties the picker, so reopening it does not stack another
            // sixty items.
            foreach (Transform trans in _stampWindow.content)
            {
                Destroy(trans.gameObject);
            }
        }

        private void OnSubmittedStampModalWindow()
        {
        }
	}
}
