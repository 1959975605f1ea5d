/*
 * Dialogue box that shows a speaker name and reveals text one visible character at a time. It can
 * slide in before speaking, or slide out instead of speaking. Set picks the balloon, stops any
 * typing in progress and starts the requested animation. Only the typing coroutine is stored in
 * _coroutine, so Finished is false only while text is being typed. Finish cuts the typing short
 * and shows the whole text. While typing, the partial text stays balanced rich text: known tags
 * are skipped over and closing tags are appended for any that are still open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using GameKit;
using static Lorderix.Scripts.Commands.Talk;

namespace Lorderix
{
    public class TalkWindow : MonoBehaviour
    {

        [SerializeField]
        Text _speaker;
        [SerializeField]
        GameObject _defaultBalloon;
        [SerializeField]
        GameObject _shoutBalloon;
        [SerializeField]
        Text _viewText;

        const float DefaultSpeakWaitTime = 0.1f;

        float _speakWaitTime = DefaultSpeakWaitTime;
        string _text;
        Coroutine _coroutine;

        /// <summary>
        /// Only these tag names are skipped and balanced; any other angle-bracket text is typed out
        /// character by character.
        /// </summary>
        static readonly List<string> RichTextTags = new List<string> { "b", "i", "size", "color" };

        public bool Finished
        {
            // Also true while sliding in or out, because slide coroutines are not stored.
            get { return _coroutine == null; }
        }

        public void Set(string speaker, string text, BalloonType balloon, SlideAnimationType slide, Action callback = null)
        {
            gameObject.SetActive(true);
            if (_shoutBalloon && _defaultBalloon)
            {
                if (balloon == BalloonType.Shout)
                {
                    _shoutBalloon.SetActive(true);
                    _defaultBalloon.SetActive(false);
                }
                else
                {
                    _shoutBalloon.SetActive(false);
                    _defaultBalloon.SetActive(true);
                }
            }

            _speaker.text = speaker;
            _text = text;

            // Stopping the previous typing keeps two coroutines from writing _viewText at once.
            if (_coroutine != null)
            {
                StopCoroutine(_coroutine);
                _coroutine = null;
            }

            switch (slide)
            {
                case SlideAnimationType.None:
                    _coroutine = StartCoroutine(SpeakCoroutine(callback));
                    break;

                case SlideAnimationType.In:
                    StartCoroutine(SlideInAnimation(() =>
                    {
                        // Typing starts only after the slide-in completes, so Finished stays true
                        // until then.
                        _coroutine = StartCoroutine(SpeakCoroutine(callback));
                    }));
                    break;

                case SlideAnimationType.Out:
                    StartCoroutine(SlideOutAnimation(callback));
                    break;
            }
        }

        public void SetSpeakWaitTimeRate(float rate)
        {
            // A higher rate types faster: rate 2 gives 0.05 between characters.
            _speakWaitTime = DefaultSpeakWaitTime / rate;
        }

        public void Finish()
        {
            if (!Finished)
            {
                StopCoroutine(_coroutine);
                _coroutine = null;
                // Shows the full text but does not run the callback given to Set.
                _viewText.text = _text;
            }
        }

        IEnumerator SlideInAnimation(Action complete)
        {
            // The Loading overlay is shown in its invisible mode during the slide and hidden when
            // the slide ends.
            SingletonInstance<Loading>.SharedInstance.Show(Loading.LoadingViewType.Invisible);
            _viewText.text = string.Empty;

            var easing = new TimeEasingValue(TimeEasingValue.TimeType.DefaultTime);
            easing.EasingFunction = EasingUtil.easeInOutQuint;
            easing.Ease(-210, 0, 0.3f);
            while (!easing.Completed)
            {
                var pos = transform.localPosition;
                pos.y = easing.Value;
                transform.localPosition = pos;
                yield return null;
            }

            transform.localPosition = Vector3.zero;
            SingletonInstance<Loading>.SharedInstance.Hide();
            if (complete != null)
            {
                complete();
            }
        }

        IEnumerator SlideOutAnimation(Action callback)
        {
            var easing = new TimeEasingValue(TimeEasingValue.TimeType.DefaultTime);
            easing.EasingFunction = EasingUtil.easeInOutQuint;
            easing.Ease(0, -210, 0.3f);
            while (!easing.Completed)
            {
                var pos = transform.localPosition;
                pos.y = easing.Value;
                transform.localPosition = pos;
                yield return null;
            }
            transform.localPosition = new Vector3(0, -210);
            if (callback != null)
            {
                callback();
            }
        }

        IEnumerator SpeakCoroutine(Action callback)
        {
            _viewText.text = string.Empty;
            for (int i = 0; i < _text.Length; i++)
            {
                //リッチテキスト対策
                while (_text[i] == '<' && i < _text.Length - 1)
                {
                    // Consecutive known tags at i are skipped, so i lands on the next visible
                    // character; an unknown tag or a missing '>' stops the skip. For "<b>Hi</b>",
                    // i jumps from 0 to 3 and the first step shows "<b>H</b>". At i 5 the closing
                    // tag ends the string, so i becomes 8 and the full string is shown.
                    var tagEndIndex = _text.IndexOf('>', i + 1);
                    if (tagEndIndex < 0)
                        break;
                    var innerString = _text.Substring(i + 1, tagEndIndex - (i + 1)).Trim();
                    var tag = innerString.Split('=')[0].Trim(' ', '/');
                    if (!RichTextTags.Contains(tag))
                        break;

                    // When the tag ends the string, i stays on its '>' so the substring below
                    // still includes it.
                    if (tagEndIndex < _text.Length - 1)
                    {
                        i = tagEndIndex + 1;
                    }
                    else
                    {
                        i = tagEndIndex;
                    }
                }

                //未終了のリッチテキストがある時は終了タグを下記に
                var currentText = _text.Substring(0, i + 1);
                // Appends closing tags for any still-open known tags, so the partial text stays
                // balanced.
                var unclosedTags = GetUnclosedTags(currentText);
                if (unclosedTags.Length > 0)
                {
                    currentText = currentText + "</" + string.Join("></", unclosedTags) + ">";
                }
                _viewText.text = currentText;
                // The wait scales by Application.targetFrameRate over 60: with the default 0.1 and
                // a target of 30, each character waits 0.05.
                yield return new WaitForSeconds(_speakWaitTime * Application.targetFrameRate / 60f);
            }
            _coroutine = null;
            if (callback != null)
            {
                callback();
            }
        }

        string[] GetUnclosedTags(string src)
        {
            // Scans every '<' in order, pushing known opening tags and popping on closing ones.
            // ToArray returns the top of the stack first, so "<b><i>x" yields i then b, and the
            // appended text becomes "</i></b>".
            var tagStack = new Stack<string>();
            int index = 0;

            while (true)
            {
                var startTagIndex = src.IndexOf('<', index);
                if (startTagIndex < 0)
                    break;
                var endTagIndex = src.IndexOf('>', startTagIndex + 1);
                if (endTagIndex < 0)
                    break;
                var innerString = src.Substring(startTagIndex + 1, endTagIndex - (startTagIndex + 1)).Trim();
                // Attribute values and slashes are dropped, so "color=#fff" and "/color" both
                // yield color.
                var tag = innerString.Split('=')[0].Trim(' ', '/');
                if (RichTextTags.Contains(tag))
                {
                    if (innerString.StartsWith("/"))
                    {
                        // A closing tag with nothing open is ignored rather than popping an empty
                        // stack.
                        if (tagStack.Count > 0)
                        {
                            tagStack.Pop();
                        }
                    }
                    else
                    {
                        tagStack.Push(tag);
                    }
                }
                index = startTagIndex + 1;
            }
            return tagStack.ToArray();
        }
    }
}
