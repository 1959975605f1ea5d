/*
 * Disables menu buttons at Start while the user is in the tutorial. A fixed array of buttons is
 * disabled during any tutorial step. Buttons keyed by tutorial id in a serializable table are
 * disabled only when the key matches the user's current tutorial id.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.Tutorials
{
	[System.Serializable]
	public class ButtonPair : KeyAndValue<int, List<Button>>
	{
		public ButtonPair(int key, List<Button> value) : base(key, value) { }
	}

	[System.Serializable]
	public class ButtonTable : TableBase<int, List<Button>, ButtonPair> { }

	public class TutorialObjectView : MonoBehaviour
	{
		[SerializeField] private Button[] _disabledButton;

		[SerializeField]
		private ButtonTable _specificTutorialIdDisabledButton;

		/// <summary>
		/// メニューのボタン無効化
		/// </summary>
		private void Start()
		{
			if (GameKit.SingletonInstance<UserService>.SharedInstance.User.GameStatus.IsTutorial())
			{
                if (_disabledButton != null)
                {
                    foreach (var item in _disabledButton)
                    {
                        if (item != null)
                        {
                            // Disabling the Button component stops it reacting to input while its
                            // GameObject stays visible.
                            item.enabled = false;
                        }
                    }
                }
				foreach (var item in _specificTutorialIdDisabledButton.GetTable())
				{
					if (item.Key == GameKit.SingletonInstance<UserService>.SharedInstance.User.CurrentTutorialId)
					{
						foreach (var button in item.Value)
						{
							button.enabled = false;
						}
					}
				}
			}

		}

	}
}
