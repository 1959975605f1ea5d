/*
 * A modal that lists a character's voices. Show activates the panel and adds one row per voice
 * under the scroll content. A locked row opens an OK dialog with its unlock condition, and any
 * other row plays the voice through the character controller. OnCanceled destroys the rows, hides
 * the panel and runs the completion callback once.
 */
using Lorderix.API.CharacterRooms;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lorderix.CharacterRooms
{
    public class VoiceListView : MonoBehaviour
    {
        [SerializeField]
        private UnityEngine.UI.ScrollRect _scrollRect = null;

        [SerializeField]
        private GameObject _itemPrefab = null;

        [SerializeField]
        private CharacterController _characterController = null;

        [SerializeField]
        private Live2dLayer _live2dLayer = null;

        private Action _completion;

        /// <summary>
        /// ボイス一覧を表示する
        /// そのとき、改ページは存在しない
        /// </summary>
        public void Show(Dictionary<CharacterRoomPlayableVoice, PlayableVoiceStatus> voiceStatuses, int characterId, Action completion)
        {
            // Only the latest completion is kept, and it runs on cancel.
            _completion = completion;

            // Modal表示
            gameObject.SetActive(true);

            // 生成
            foreach (var voiceStatus in voiceStatuses)
            {
                var go = UnityEngine.Object.Instantiate(_itemPrefab);
                var item = go.GetComponent<VoiceListItem>();

                // 解除不可 
                if (voiceStatus.Value == PlayableVoiceStatus.Locked)
                {
                    // Copied into a local so each dialog shows the condition of its own row.
                    var _unlockConditionText = voiceStatus.Key.UnlockConditionText;

                    item.Set(voiceStatus.Key.Name, voiceStatus.Value, () =>
                    {
                        ModalDialog.ShowOK("解放条件", _unlockConditionText, null, ModalDialog.SizeType.S);
                    });
                }
                else
                {
                    var playableVoice = voiceStatus.Key;

                    item.Set(voiceStatus.Key.Name, voiceStatus.Value, () =>
                    {
                        // Plays the voice object captured for this row.
                        _characterController.Play(playableVoice);
                    });
                }

                go.transform.SetParent(_scrollRect.content, false);

            }
        }

        public void OnCanceled()
        {
            // Iterating a Transform walks its direct children. Destroy is deferred to the end of
            // the frame, so the loop is not disturbed.
            foreach (Transform n in _scrollRect.content)
            {
                UnityEngine.Object.Destroy(n.gameObject);
            }

            gameObject.SetActive(false);

            if (_completion != null)
            {
                _completion();
                // Cleared so that a repeated cancel does not call it again.
                _completion = null;
            }
        }
    }
}
