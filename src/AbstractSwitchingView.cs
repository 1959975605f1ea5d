/*
 * Swaps in a new prefab view under a switching parent, makes it the parent's current view, removes
 * this component, then runs the callback.
 */
using UnityEngine;
using UnityEngine.UI;


namespace Lorderix
{
	public class AbstractSwitchingView : MonoBehaviour
	{

		public delegate void SwitchingCallEventHandler();

		public void ChangeSwitchingSpace(GameObject nextViewPrefab, SwitchingSpaceView parent, SwitchingCallEventHandler callBack)
		{
			var gameObject = Instantiate(nextViewPrefab);

			int offset = 600;
			// The offset is applied before SetParent(…, false), so it stays a local offset under
			// the parent.
			gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x + offset, gameObject.transform.localPosition.y, 0.0f);
			gameObject.transform.SetParent(parent.transform, false);
			parent.currentView = gameObject.GetComponent<AbstractSwitchingView>();
			Destroy(this);
			callBack();
		}
	}
}
