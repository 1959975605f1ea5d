/*
 * Configures and shows a tutorial speech window: it sets the text, picks a face sprite for the
 * expression, moves the window to an upper, lower or centre height and binds the full-screen tap
 * field. A tap with a callback runs it and destroys the window; a tap without one only hides the
 * window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.Tutorials
{
	public class TutorialMessageWindow : MonoBehaviour
	{
		[SerializeField] private Text _description = null;

		[SerializeField] private Image _rightCharacter = null;

		[SerializeField] private Image _face = null;

		[SerializeField] private Button _tapField = null;

		[SerializeField] private Transform _window = null;

		// 顔画像
		[SerializeField] private List<Sprite> _faceSprites = new List<Sprite>();



		/// <summary>
		/// メッセージウィンドウを表示する
		/// </summary>
		/// <param name="speaker">話し手</param>
		/// <param name="text">文章</param>
		/// <param name="positionType">メッセージウィンドウの位置の種類</param>
		/// <param name="expressionType">表情の種類</param>
		public void Set(string speaker, string text, TutorialMessagePositionType positionType, TutorialMessageCharacterExpressionType expressionType, Action callback)
		{
			_tapField.onClick.RemoveAllListeners();
			_tapField.onClick.AddListener(() =>
			{
				if (callback != null)
				{
					callback();
					// Nulling the captured callback means any later tap on this instance takes the
					// hide branch instead of running the callback again.
					callback = null;
					Destroy(gameObject);
				}
				else
				{
					gameObject.SetActive(false);
				}

			});
			// 文章を設定する
			_description.text = text;

			// 表情を設定する
			string nextFaceName = string.Empty;
			switch (expressionType)
			{
				case TutorialMessageCharacterExpressionType.DEFAULT:
					break;
				case TutorialMessageCharacterExpressionType.JOY:
					// JOY alternates between the two joy sprites: if joy_2 is showing it switches
					// to joy_1, otherwise to joy_2, so consecutive joy lines visibly change.
					nextFaceName = (_face.sprite.name == "joy_2") ? "joy_1" : "joy_2";
					break;
				case TutorialMessageCharacterExpressionType.SAD:
					nextFaceName = (_face.sprite.name == "sorrow_1") ? "sorrow_1" : "sorrow_2";
					break;
				case TutorialMessageCharacterExpressionType.SERIOUS:
					nextFaceName = (_face.sprite.name == "earnest_1") ? "joy_2" : "joy_1";
					break;
				case TutorialMessageCharacterExpressionType.SURPRISE:
					nextFaceName = "surprise";
					break;
				case TutorialMessageCharacterExpressionType.SHY:
					nextFaceName = "shy";
					break;
				case TutorialMessageCharacterExpressionType.VERY_JOY:
					nextFaceName = "deformation";
					break;
			}
			// DEFAULT hides the face entirely and leaves its sprite untouched.
			_face.gameObject.SetActive(expressionType != TutorialMessageCharacterExpressionType.DEFAULT);
			if (!string.IsNullOrEmpty(nextFaceName))
			{
				// Find returns null when no sprite has that name, which leaves the face image
				// without a sprite.
				_face.sprite = _faceSprites.Find(a => a.name == nextFaceName);
			}

			// ウィンドウの位置
			Vector3 windowPosition = _window.localPosition;
			// Heights are local y offsets for the window: UP is 176, DOWN is -176, and CENTER or
			// any other value is 0.
			switch (positionType)
			{
				case TutorialMessagePositionType.UP:
					windowPosition.y = 176f;
					break;
				case TutorialMessagePositionType.DOWN:
					windowPosition.y = -176f;
					break;
				case TutorialMessagePositionType.CENTER:
					windowPosition.y = 0f;
					break;
				default:
					windowPosition.y = 0f;
					break;

			}
			_window.localPosition = windowPosition;
			gameObject.SetActive(true);
		}
	}
}
