/*
 * Makes toggles act as tab selectors: when a registered toggle turns on, its panel moves to the
 * last sibling slot so it draws over the other panels.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.Settings
{
    public class ToggleTab : MonoBehaviour
    {
        public void AddTab(GameObject panel, Toggle toggle)
        {
            toggle.onValueChanged.AddListener(a =>
            {
                if (a)
                {
                    // The last sibling index is childCount - 1, for example 2 in a parent with 3
                    // children; events for turning off are ignored.
                    panel.transform.SetSiblingIndex(panel.transform.parent.childCount - 1);
                }
            });
        }
        public void AddTab(GameObject panel, GameObject toggle)
        {
            Toggle t = toggle.GetComponent<Toggle>();
            // A GameObject with no Toggle is skipped silently and gets no tab behaviour.
            if(t != null)
            {
                AddTab(panel, t);
            }
        }
    }
}
