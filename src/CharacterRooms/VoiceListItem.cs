/*
 * A row in the voice list. Set shows the voice name, shows the lock icon only for Locked status
 * and replaces the row's click action.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


namespace Lorderix.CharacterRooms
{
    [RequireComponent(typeof(UnityEngine.UI.Button))]
    public class VoiceListItem : MonoBehaviour
    {
        [SerializeField]
        private Text _text = null;

        [SerializeField]
        private Image _lockImage = null;

        private Button _button;

        private Button Button
        {
            get
            {
                // Fetched on first access and then cached; RequireComponent keeps a Button on this
                // object.
                return _button ?? (_button = GetComponent<Button>());
            }
        }

        public void Set(string voiceName, PlayableVoiceStatus status, Action onClicked)
        {
            _text.text = voiceName;

            _lockImage.gameObject.SetActive(status == PlayableVoiceStatus.Locked);

            Button.onClick.RemoveAllListeners();
            // A null action leaves the row with no listener, so clicks do nothing.
            if(onClicked != null)
            {
                Button.onClick.AddListener(() => { onClicked(); });
            }
        }
    }
}
