/*
 * Activates a list row, shows the given text, and binds its button to the callback, clearing
 * earlier listeners so only the latest callback runs when the row is reused.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.StorySamples
{
	/// <summary>
	/// サンプルコードのため、使うことはありません.
	/// </summary>
	[AddComponentMenu("Scripts/Lorderix.StorySamples/StorySamples.StoryListItem")]
	public class StoryListItem : MonoBehaviour
	{
		[SerializeField]
		private Text _text;

		[SerializeField]
		private Button _button;

		public void Show(string text, System.Action onClickedCallback)
		{
			gameObject.SetActive(true);
			_text.text = text;
			_button.onClick.RemoveAllListeners();
			_button.onClick.AddListener(() => { onClickedCallback(); });
		}
	}
}
