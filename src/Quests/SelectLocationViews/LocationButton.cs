/*
 * Shows a location as a button with on and off name labels, on and off images and an
 * asynchronously loaded picture, and makes it wobble when clicked. Set binds a location and wraps
 * the caller's callback, so a click first invokes it and then restarts the wobble coroutine. The
 * wobble rotates the button about its z axis through four linear segments and then resets the
 * rotation; disabling the component stops it partway.
 */
using System;
using System.Collections;
using GameKit;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.Quests.SelectLocationViews
{
    [RequireComponent(typeof(Button))]
    public class LocationButton : MonoBehaviour
    {
        [SerializeField] private Text _onNameLabel;
        [SerializeField] private Text _offNameLabel;
        [SerializeField] private GameObject _onImage;
        [SerializeField] private GameObject _offImage;
        [SerializeField] private AsyncTextureLoader _image;

        private Button _button;
        private Button Button => _button ?? (_button = GetComponent<Button>());

        public void Set(QuestLocation location, Action callback)
        {
            _image.RequestedAsset = location.ButtonImageAsset;
            // Both labels get the same name; Selected only switches which image is active.
            _offNameLabel.text = _onNameLabel.text = location.Name;
            Button.onClick.RemoveAllListeners();
            Button.onClick.AddListener(() => OnClickedAnimation(callback));
        }

        private void OnClickedAnimation(Action callback)
        {
            // The callback runs before the animation starts, and a null callback just plays the
            // animation.
            if (callback != null) callback();
            // Stopping any running wobble first keeps two coroutines from writing the angle at the
            // same time.
            StopAllCoroutines();
            StartCoroutine(ClickAnimations());
        }

        private IEnumerator ClickAnimations()
        {
            // Angles are in degrees: 0 to 3 over 0.05 s, 3 to -3 over 0.1 s, -3 to 3 over 0.1 s,
            // then 3 to 0 over 0.05 s, about 0.3 s in all.
            yield return ClickAnimation(0f, 3f, 0.05f);
            yield return ClickAnimation(3f, -3f, 0.1f);
            yield return ClickAnimation(-3f, 3f, 0.1f);
            yield return ClickAnimation(3f, 0f, 0.05f);
            // Each segment loop exits once easing completes without writing its final value, so
            // this sets the rotation back to exactly zero.
            transform.localEulerAngles = Vector3.zero;
        }

        private IEnumerator ClickAnimation(float from, float to, float duration)
        {
            var easing = new TimeEasingValue(TimeEasingValue.TimeType.DefaultTime);
            easing.EasingFunction = EasingUtil.linear;
            easing.Ease(from, to, duration);
            while (!easing.Completed)
            {
                // Only z is changed; the current x and y rotation are kept.
                var angle = transform.localEulerAngles;
                angle.z = easing.Value;
                transform.localEulerAngles = angle;
                yield return null;
            }
        }

        public void OnDisable()
        {
            // Stops a wobble in progress when this component is disabled; it is not resumed later.
            StopAllCoroutines();
        }

        public void Selected(bool selected) {
            _onImage.SetActive(selected);
            _offImage.SetActive(!selected);
        }
        
        public void SetEnabled(bool enabled)
        {
            // Disabling only the Button component stops it reacting to clicks while its visuals
            // remain.
            Button.enabled = enabled;
        }
    }
}
