/*
 * Shows a banner image and passes taps to the banner, along with whether its event can be joined.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.Mypages
{
	[RequireComponent(typeof(Button))]
	public class BannerItem : MonoBehaviour
	{
		[SerializeField] AsyncTextureLoader _asyncTextureLoader;

		Button _button;
		Button Button
		{
			get
			{
				return _button ?? (_button = GetComponent<Button>());
			}
		}

		public void Set(Banner banner, bool eventJoinable)
		{
			_asyncTextureLoader.RequestedAsset = banner.Asset;

			// Listeners are cleared, so a reused item triggers only its current banner.
			Button.onClick.RemoveAllListeners();
			Button.onClick.AddListener(() => banner.OnClicked(eventJoinable));
		}
	}
}
