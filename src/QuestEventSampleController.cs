/*
 * Lists quest character events or touch events fetched from the server and starts a debug quest
 * for the one tapped. Two toggles choose the list; each handler records the choice, fetches its
 * dictionary on first use and shows it. Before switching to the quest scene, a tap saves the
 * list's scroll position and filter text in static fields, so a later visit re-selects the same
 * tab and restores them on the first server-loaded list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GameKit;
using Lorderix.API;
using Lorderix.API.Debug;
using Lorderix.QuestEventSamples;

namespace Lorderix
{
    public class QuestEventSampleController : AppSceneController
    {
        public static string SceneName { get { return "QuestEventSample"; } }
        protected override BgmType BGM { get { return BgmType.None; } }

		[SerializeField]
		QuestEventListView _listView;
        [SerializeField]
        private Toggle[] toggles;

		/// <summary>
		/// Static so the chosen tab outlives this instance; it defaults to CharacterEvent, the
		/// enum's zero value.
		/// </summary>
		private static QuestEventSampleController.ViewType _selectViewType;

		/// <summary>
		/// Static, so they survive the scene switch; they are set when an item is tapped and read
		/// by the next server-loaded list.
		/// </summary>
		static float _lastVerticalPosition = 1.0f;
		static string _lastFilterText = string.Empty;

		/// <summary>
		/// The values double as indices into toggles, so the inspector order of the toggles must
		/// match.
		/// </summary>
		private enum ViewType
        {
            CharacterEvent = 0,
            TouchEvent = 1
        }

		private Dictionary<int, string> _characterEvents;
		private Dictionary<int, string> _touchEvents;

		public override void OnClickedBackButton()
        {
        }

        protected override void onWillAppear(ControllerParameter controllerParameter, Action<IControllerTransitionStatus> completion)
        {
            toggles[(int)ViewType.CharacterEvent].onValueChanged.AddListener(OnClickedChangeCharacterEvent);
            toggles[(int)ViewType.TouchEvent].onValueChanged.AddListener(OnClickedChangeTouchEvent);
			// Setting isOn to true invokes the listener when the toggle was off, which loads and
			// shows that tab's list, so the listeners must be added first.
			toggles[(int)_selectViewType].isOn = true;

			if (completion != null)
            {
                completion(ControllerTransitionStatus.Completed);
            }
        }

		public void OnClickedChangeCharacterEvent(bool enable)
        {
            // Only the switch-on event loads a list; switch-off events return at once.
            if (!enable)
            {
				return;
            }
			_selectViewType = ViewType.CharacterEvent;

			// An empty dictionary counts as not loaded and triggers another request.
			if(_characterEvents == null || _characterEvents.Count == 0)
            {
				var request = new QuestCharacterEventsRequest();
				CommunicateServer<QuestCharacterEventsResponse>(request, (response) =>
				{
					_listView.gameObject.SetActive(true);
					_characterEvents = response.QuestCharacterEvents;
					_listView.Show(_characterEvents, OnClickedCharacterEventItem, _lastVerticalPosition, _lastFilterText);
					// Only the position is reset here; the saved filter text stays until the next
					// item tap overwrites it.
					_lastVerticalPosition = 1.0f;
				});
            }
            else
            {
				// A cached list is shown from position 1.0 with no filter rather than the saved
				// ones.
				_listView.Show(_characterEvents, OnClickedCharacterEventItem, 1.0f, string.Empty);
			}
        }

		public void OnClickedChangeTouchEvent(bool enable)
        {
            if (!enable)
            {
				return;
            }
			_selectViewType = ViewType.TouchEvent;

			if (_touchEvents == null || _touchEvents.Count == 0)
            {
				var request = new QuestTouchEventsRequest();
				CommunicateServer<QuestTouchEventsResponse>(request, (response) =>
				{
					_listView.gameObject.SetActive(true);
					_touchEvents = response.QuestTouchEvents;
					_listView.Show(_touchEvents, OnClickedTouchEventItem, _lastVerticalPosition, _lastFilterText);
					_lastVerticalPosition = 1.0f;
				});
			}
            else
            {
				_listView.Show(_touchEvents, OnClickedTouchEventItem, 1.0f, string.Empty);
			}
        }
        
        void OnClickedCharacterEventItem(int id)
        {
			// Saved before the scene switch so a later visit can restore the list where it was
			// left.
			_lastVerticalPosition = _listView.VerticalPosition;
			_lastFilterText = _listView.FilterText;

			var parameter = QuestController.GenerateDebugParameter(id, new StartQuestCharacterEventRequest(id));
			AppApplication.SwitchController<QuestController>(parameter);
        }

        void OnClickedTouchEventItem(int id)
        {
			_lastVerticalPosition = _listView.VerticalPosition;
			_lastFilterText = _listView.FilterText;

			var parameter = QuestController.GenerateDebugParameter(id, new StartQuestTouchEventRequest(id));
			AppApplication.SwitchController<QuestController>(parameter);
		}
    }
}
