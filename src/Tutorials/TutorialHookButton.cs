/*
 * Forwards clicks and presses caught by a tutorial overlay's EventTrigger to a Button, Toggle or
 * LongPress, but only when the pointer falls inside the target's area. Each Add method appends
 * entries to the one trigger list. The area test maps the target's centre and the pointer's screen
 * position into the canvas's local space. The click hooks can destroy the overlay after the first
 * accepted click.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Lorderix.Tutorials
{
    public class TutorialHookButton : MonoBehaviour
    {
        [SerializeField] private EventTrigger _eventTrigger;

        /// <summary>
        /// Forwards a click to the button only when it lands on the button's area. With once set,
        /// the overlay object is destroyed after the first forwarded click; clicks that miss leave
        /// it in place.
        /// </summary>
        public void AddClick(Button _button, Canvas canvas, bool once)
        {
            var rectTransform = _button.GetComponent<RectTransform>();
            var entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.PointerClick;
            entry.callback.AddListener((a) =>
            {
                var eventData = (PointerEventData)a;
                var rect = rectTransform.rect;
                // The rect keeps the button's size but is recentred at the button's position in
                // canvas local space, so both points being compared share one coordinate space.
                rect.center = canvas.transform.InverseTransformPoint(_button.transform.position);
                // The pointer goes from screen to world through the canvas camera and then into
                // canvas local space, so the canvas needs a worldCamera.
                var mousePos = canvas.worldCamera.ScreenToWorldPoint(eventData.pointerCurrentRaycast.screenPosition);
                var localMousePos = canvas.transform.InverseTransformPoint(mousePos);
                if (rect.Contains(localMousePos))
                {
                    _button.OnPointerClick(eventData);
                    if (once)
                    {
                        Destroy(gameObject);
                    }
                }
            });
            _eventTrigger.triggers.Add(entry);
        }

        /// <summary>
        /// Forwards down and up events to a LongPress, with no once option. The captured pressed
        /// flag is shared by both handlers and records that a down was forwarded.
        /// </summary>
        public void AddLongPress(LongPress _button, Canvas canvas)
        {

            var rectTransform = _button.GetComponent<RectTransform>();
            var pressed = false;
            var entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.PointerDown;
            entry.callback.AddListener((a) =>
            {
                var eventData = (PointerEventData)a;
                var rect = rectTransform.rect;
                rect.center = canvas.transform.InverseTransformPoint(_button.transform.position);

                var mousePos = canvas.worldCamera.ScreenToWorldPoint(eventData.pointerCurrentRaycast.screenPosition);
                var localMousePos = canvas.transform.InverseTransformPoint(mousePos);
                // An up event outside the target is still forwarded when its press was, so the
                // button sees the release of a press that drifted off it.
                if (rect.Contains(localMousePos))
                {
                    pressed = true;
                    _button.OnPointerDown(eventData);
                }
            });
            _eventTrigger.triggers.Add(entry);
            var entry2 = new EventTrigger.Entry();
            entry2.eventID = EventTriggerType.PointerUp;
            entry2.callback.AddListener((a) =>
            {
                var eventData = (PointerEventData)a;
                var rect = rectTransform.rect;
                rect.center = canvas.transform.InverseTransformPoint(_button.transform.position);
                var mousePos = canvas.worldCamera.ScreenToWorldPoint(eventData.pointerCurrentRaycast.screenPosition);
                var localMousePos = canvas.transform.InverseTransformPoint(mousePos);
                // An up inside the rect is forwarded even when no down was forwarded, and pressed
                // is cleared whenever an up is forwarded.
                if (pressed || rect.Contains(localMousePos))
                {
                    pressed = false;
                    _button.OnPointerUp(eventData);
                }
            });
            _eventTrigger.triggers.Add(entry2);
        }

        /// <summary>
        /// Toggle counterpart of the button click hook, with the same area test and the same once
        /// behaviour.
        /// </summary>
        public void AddClick(Toggle _toggle, Canvas canvas, bool once)
        {
            var rectTransform = _toggle.GetComponent<RectTransform>();
            var entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.PointerClick;
            entry.callback.AddListener((a) =>
            {
                var eventData = (PointerEventData)a;
                var rect = rectTransform.rect;
                rect.center = canvas.transform.InverseTransformPoint(_toggle.transform.position);
                var mousePos = canvas.worldCamera.ScreenToWorldPoint(eventData.pointerCurrentRaycast.screenPosition);
                var localMousePos = canvas.transform.InverseTransformPoint(mousePos);
                if (rect.Contains(localMousePos))
                {
                    _toggle.OnPointerClick(eventData);
                    if (once)
                    {
                        Destroy(gameObject);
                    }
                }
            });
            _eventTrigger.triggers.Add(entry);
        }
    }

}
