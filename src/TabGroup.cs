/*
 * Wires tab buttons to panels that share a parent, and the tab must carry a Button. AddTabObject's
 * listener shows the panel and makes it the last sibling so it draws above the others, while
 * AddOtherHideTabObject's listener shows the panel and hides all its siblings.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix
{
    public class TabGroup : MonoBehaviour
    {
        /// <summary>
        /// タブごとに実行する関数をボタンに設定する
        /// 初期のタブはボタンを押さないと表示されない
        /// </summary>
        public void AddTabObject(GameObject panel, GameObject tab)
        {
            Button button = tab.GetComponent<Button>();
            button.onClick.AddListener(() => {
                panel.SetActive(true);
                panel.transform.SetSiblingIndex(panel.transform.parent.childCount - 1);
            });
        }

        public void AddOtherHideTabObject(GameObject panel, GameObject tab)
        {
            Button button = tab.GetComponent<Button>();
            button.onClick.AddListener(() => {
                foreach (Transform child in panel.transform.parent)
                {
                    child.gameObject.SetActive(child.gameObject == panel);
                }
            });
        }
    }
}
