/*
 * Builds a menu's contents on Start from a prefab list, skipping null entries, and destroys the
 * whole menu when its close handler is called.
 */
using UnityEngine;

namespace Lorderix.CommonHeaders
{
	public class CommonHeaderMenuObjects : MonoBehaviour
	{
		[SerializeField] private GameObject[] _Prefabs;

		private void Start()
		{
			foreach (var prefab in _Prefabs)
			{
				if (prefab != null)
				{
					var obj = Instantiate(prefab);
					obj.transform.SetParent(transform, false);
				}
			}
		}

		public void OnClickedCloseButton()
		{
			Destroy(gameObject);
		}
	}
}
