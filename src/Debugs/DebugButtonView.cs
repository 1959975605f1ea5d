/*
 * Opens the assigned debug panel by activating its GameObject when the button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.Debugs
{
    public class DebugButtonView : MonoBehaviour {

        [SerializeField] GameObject _view;

        public void OnClickDebugButton()
        {
            _view.SetActive(true);
        }
    }
}
