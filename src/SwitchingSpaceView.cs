/*
 * Records which AbstractSwitchingView is currently shown in this space; the class has no logic of
 * its own.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix
{
    /// <summary>
    /// あるViewの上に、別のビューを切り替えて表示するときの親
    /// </summary>
    public class SwitchingSpaceView : MonoBehaviour
    {
        public AbstractSwitchingView currentView;
    }

}
