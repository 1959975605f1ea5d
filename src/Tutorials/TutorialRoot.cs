/*
 * Manages the tutorial overlay, creating message windows, finger and arrow guides and input hooks
 * from Resources prefabs on a separate tutorial canvas, mostly only while the user's status
 * reports tutorial mode. Each guide sits in a stretched holder that starts inactive and is
 * positioned on a later Update through queued tasks. Positioning maps a UI-canvas object's world
 * position to the screen and then into the tutorial camera's world space. Holders and Toggle hooks
 * are recorded so that DestroyAll can remove them together.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


namespace Lorderix.Tutorials
{
	public class TutorialRoot : MonoBehaviour
	{
		[SerializeField]
		private Canvas _uiCanvas;

		[SerializeField]
		private Canvas _tutorilCanvas;

		private RectTransform _rectTransform;
		private RectTransform RectTransform => _rectTransform ?? (_rectTransform = _tutorilCanvas.GetComponent<RectTransform>());

		// チュートリアルで表示されているゲームオブジェクト
		private List<GameObject> _tutorialObjects = new List<GameObject>();
		// 初期化をUpdateで行う必要のある処理リスト
		private List<Action> _initializeTasks = new List<Action>();

		/// <summary>
		/// Destroys each recorded object that is still alive, then empties the list so later calls
		/// start fresh.
		/// </summary>
		public void DestroyAll()
		{
			foreach (var go in _tutorialObjects)
			{
				// Unity's overloaded null check skips objects already destroyed elsewhere, such as
				// a hook that removed itself after a once click.
				if (go != null)
				{
					Destroy(go);
				}
			}
			_tutorialObjects.Clear();
		}

		/// <summary>
		/// Read on every call, so a change in tutorial status takes effect immediately.
		/// </summary>
		private bool IsTutorial => GameKit.SingletonInstance<UserService>.SharedInstance.User.GameStatus.IsTutorial();

		/// <summary>
		/// 遅延初期化タスクを実行
		/// </summary>
		private void Update()
		{
			// Queued tasks run once, in the order they were added, on the next Update after their
			// Display call; the list is then emptied.
			if (_initializeTasks.Count > 0)
			{
				foreach (var task in _initializeTasks)
				{
					task();
				}
				_initializeTasks.Clear();
			}
		}

		/// <summary>
		/// チュートリアルメッセージウィンドウを表示する
		/// </summary>
		public void DisplayTutorialMessage(GameObject dummyParent, string description,
																		TutorialMessagePositionType positionType,
																		TutorialMessageCharacterExpressionType expressionType,
																		Action callback = null, bool absolute = false)
		{

			// With no UI canvas assigned, every display call does nothing.
			if (_uiCanvas == null)
			{
				return;
			}

			// absolute forces the message to show even outside tutorial mode.
			if (IsTutorial || absolute)
			{
				var original = Resources.Load<GameObject>("Prefabs/Tutorial/TutorialMessagePanel");
				var instant = Instantiate(original) as GameObject;
				instant.transform.SetParent(_tutorilCanvas.transform, false);
				// As first sibling it renders beneath guides already on the tutorial canvas.
				instant.transform.SetAsFirstSibling();
				TutorialMessageWindow window = instant.GetComponent<TutorialMessageWindow>();
				window.Set("なつみ", description, positionType, expressionType, callback);
			}
		}

		/// <summary>
		/// チュートリアルの指を表示する
		/// </summary>
		public void DisplayTutorialFinger(GameObject dummyParent, TutorialFingerType fingerType, Vector3 pos, float y = 1f)
		{
			if (_uiCanvas == null)
			{
				return;
			}
			if (IsTutorial)
			{
				// The holder is named after the target, stretched to fill the canvas with a zero
				// size delta, and kept inactive until positioned, so the finger is not shown
				// before it has been placed.
				RectTransform rectTransform = new GameObject(dummyParent.name).AddComponent<RectTransform>();
				rectTransform.anchorMin = new Vector2(0, 0);
				rectTransform.anchorMax = new Vector2(1, 1);
				rectTransform.sizeDelta = new Vector2(0, 0);
				rectTransform.SetParent(_tutorilCanvas.transform, false);
				rectTransform.gameObject.SetActive(false);

				_tutorialObjects.Add(rectTransform.gameObject);

				var original = Resources.Load<GameObject>("Prefabs/Tutorial/TutorialFinger");
				var instant = Instantiate(original) as GameObject;
				instant.transform.SetParent(rectTransform.transform, false);
				// Placement is deferred to the next Update, so the target's transform and both
				// cameras are read then rather than at call time.
				_initializeTasks.Add(() =>
				{
					// The ratio of the two cameras' orthographic sizes scales the movement
					// distance; for example, sizes 10 and 5 with y of 1 give a distance of 2.
					float posZ = _tutorilCanvas.worldCamera.orthographicSize / _uiCanvas.worldCamera.orthographicSize;
					TutorialFinger window = instant.GetComponent<TutorialFinger>();
					window.Initialize(fingerType, pos, y * posZ);
					var uiTouchPointPosition = _uiCanvas.worldCamera.WorldToScreenPoint(dummyParent.transform.position);
					// Adds, rather than assigns, the target's point after mapping it from screen
					// to world through the tutorial camera.
					rectTransform.position += _tutorilCanvas.worldCamera.ScreenToWorldPoint(uiTouchPointPosition);
					rectTransform.gameObject.SetActive(true);
				});
			}
		}
		/// <summary>
		/// 長押し用のチュートリアルの指を表示する
		/// </summary>
		public void DisplayTutorialFingerLongPush(GameObject dummyParent, TutorialFingerType fingerType, Vector3 pos, float y)
		{
			if (_uiCanvas == null)
			{
				return;
			}
			if (IsTutorial)
			{
				RectTransform rectTransform = new GameObject(dummyParent.name).AddComponent<RectTransform>();
				rectTransform.anchorMin = new Vector2(0, 0);
				rectTransform.anchorMax = new Vector2(1, 1);
				rectTransform.sizeDelta = new Vector2(0, 0);
				rectTransform.SetParent(_tutorilCanvas.transform, false);
				rectTransform.gameObject.SetActive(false);

				_tutorialObjects.Add(rectTransform.gameObject);

				var original = Resources.Load<GameObject>("Prefabs/Tutorial/TutorialFingerLongPush");
				var instant = Instantiate(original) as GameObject;
				instant.transform.SetParent(rectTransform.transform, false);

				_initializeTasks.Add(() =>
				{
					float posZ = _tutorilCanvas.worldCamera.orthographicSize / _uiCanvas.worldCamera.orthographicSize;

					TutorialFinger window = instant.GetComponent<TutorialFinger>();
					window.Initialize(fingerType, pos, y * posZ);
					var uiTouchPointPosition = _uiCanvas.worldCamera.WorldToScreenPoint(dummyParent.transform.position);
					rectTransform.position += _tutorilCanvas.worldCamera.ScreenToWorldPoint(uiTouchPointPosition);
					rectTransform.gameObject.SetActive(true);

				});
			}
		}
		/// <summary>
		/// チュートリアルの矢印を表示する
		/// </summary>
		public void DisplayTutorialArrow(GameObject dummyParent, TutorialArrowType arrowType, Vector3 pos, Action callback = null)
		{
			if (_uiCanvas == null)
			{
				return;
			}
			if (IsTutorial)
			{
				RectTransform rectTransform = new GameObject(dummyParent.name).AddComponent<RectTransform>();
				rectTransform.anchorMin = new Vector2(0, 0);
				rectTransform.anchorMax = new Vector2(1, 1);
				rectTransform.sizeDelta = new Vector2(0, 0);
				rectTransform.SetParent(_tutorilCanvas.transform, false);
				rectTransform.gameObject.SetActive(false);

				_tutorialObjects.Add(rectTransform.gameObject);

				var original = Resources.Load<GameObject>("Prefabs/Tutorial/TutorialArrow");
				var instant = Instantiate(original) as GameObject;
				instant.transform.SetParent(rectTransform.transform, false);
				_initializeTasks.Add(() =>
				{
					TutorialArrow window = instant.GetComponent<TutorialArrow>();
					window.Initialize(arrowType, pos, callback);
					var uiTouchPointRosition = _uiCanvas.worldCamera.WorldToScreenPoint(dummyParent.transform.position);
					rectTransform.position += _tutorilCanvas.worldCamera.ScreenToWorldPoint(uiTouchPointRosition);

					rectTransform.gameObject.SetActive(true);
				});
			}
		}

		/// <summary>
		/// Puts a click hook for the button on the tutorial canvas. Outside tutorial mode no hook
		/// is created; with the default once, the hook destroys itself after the first forwarded
		/// click.
		/// </summary>
		public void CreateTutorialButton(Button button, bool once = true)
		{
			if (!IsTutorial)
			{
				return;
			}
			var original = Resources.Load<GameObject>("Prefabs/Tutorial/TutorialHookButton");
			var instant = Instantiate(original) as GameObject;
			instant.transform.SetParent(_tutorilCanvas.transform, false);
			TutorialHookButton thb = instant.GetComponent<TutorialHookButton>();
			thb.AddClick(button, _uiCanvas, once);
		}

		public void CreateTutorialButtonLongPress(LongPress button)
		{
			if (!IsTutorial)
			{
				return;
			}
			var original = Resources.Load<GameObject>("Prefabs/Tutorial/TutorialHookButton");
			var instant = Instantiate(original) as GameObject;
			instant.transform.SetParent(_tutorilCanvas.transform, false);
			TutorialHookButton thb = instant.GetComponent<TutorialHookButton>();
			thb.AddLongPress(button, _uiCanvas);
		}

		/// <summary>
		/// Toggle variant; unlike the button hook, this one is also recorded for DestroyAll.
		/// </summary>
		public void CreateTutorialButton(Toggle toggle, bool once = true)
		{
			if (!IsTutorial)
			{
				return;
			}
			var original = Resources.Load<GameObject>("Prefabs/Tutorial/TutorialHookButton");
			var instant = Instantiate(original) as GameObject;
			instant.transform.SetParent(_tutorilCanvas.transform, false);
			_tutorialObjects.Add(instant);
			TutorialHookButton thb = instant.GetComponent<TutorialHookButton>();
			thb.AddClick(toggle, _uiCanvas, once);
		}


	}
}
