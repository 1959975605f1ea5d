/*
 * Shows a subtitle line and fades it out. Show sets the text, stops any running fade and, outside
 * the tutorial, starts FadeOut. FadeOut holds full opacity for three seconds, waits while a voice
 * is playing, then eases alpha linearly from 1 to 0. While SetVisible(false) is in effect, the
 * fade still runs but only its final step writes alpha.
 */
using System.Collections;
using GameKit;
using UnityEngine;

namespace Lorderix.CharacterRooms
{
    public class TalkView : MonoBehaviour
    {
        [SerializeField]
        private HyphenationJpn _text = null;

        [SerializeField]
        private CanvasGroup _canvasGroup = null;

        private bool _visible = true;

        public void Show(string text)
        {
            gameObject.SetActive(true);
            _text.Text = text;

            // Stopping first restarts the timing for each new line, so an older fade cannot hide
            // the new text early.
            StopAllCoroutines();

            // チュートリアル時は字幕が消えないようにする
            if(SingletonInstance<UserService>.SharedInstance.User.GameStatus.IsTutorial())
            {
                return;
            }
            StartCoroutine(FadeOut());
        }

        private IEnumerator FadeOut()
        {
            if(_visible)
            {
                _canvasGroup.alpha = 1.0f;
            }

            // フェードアウト開始までの待機時間
            yield return new WaitForSeconds(3.0f);

            // 音声再生中は字幕を消さない
            while (Service<AudioPlayService>.SharedInstance.IsPlaying(AudioPlayService.AudioLayerType.Voice))
            {
                // Polls once per frame until the voice layer stops playing.
                yield return null;
            }

            // 以下、フェードアウト処理
            var timeEasingValue = new TimeEasingValue(TimeEasingValue.TimeType.DefaultTime);
            timeEasingValue.EasingFunction = (value, start, end) => { return EasingUtil.linear(value, start, end); };
            // Eases from 1 to 0 using the linear function set just above.
            timeEasingValue.Ease(1.0f, 0.0f, 0.8f);

            while(!timeEasingValue.Completed)
            {
                if(_visible)
                {
                    _canvasGroup.alpha = timeEasingValue.Value;
                }
                yield return null;
            }

            // Alpha is forced to 0 at the end, even when _visible is false.
            _canvasGroup.alpha = 0.0f;
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            // フェードアウト処理の破棄
            StopAllCoroutines();

            gameObject.SetActive(false);
        }

        public void SetVisible(bool visible)
        {
            // Takes effect at once; a running fade continues but skips its per-frame alpha writes
            // while hidden.
            _visible = visible;
            if(_visible)
            {
                _canvasGroup.alpha = 1.0f;
            }
            else
            {
                _canvasGroup.alpha = 0.0f;
            }
        }
    }
}
