using System;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.Gachas
{
    public class GachaPanelTab : MonoBehaviour
    {
        [SerializeField]
        Image _newIcon;

        [SerializeField]
        Button _button;

        [SerializeField]
        Image _selectedTabImage;

        [SerializeField]
        Image _unselectedTabImage;

        [SerializeField]
        Text _tabTitle;

        public void Show(Gacha gacha, bool isNew, Action onClick)
        {
            _tabTitle.text = gacha.TabName;
            _newIcon.gameObject.SetActive(isNew);
            // Earlier listeners are cleared before the new one is added, so the button keeps
            // a single callback however often Show is called.
            _button.onClick.RemoveAllListeners();
            _button.onClick.AddListener(() => onClick());
        }

        public void SetCurrent(bool current)
        {
            _selectedTabImage.gameObject.SetActive(current);
            _unselectedTabImage.gameObject.SetActive(!current);
            // Points the button's transition graphic at whichever tab image is visible, so press
            // tinting applies to the shown image.
            _button.image = current ? _selectedTabImage : _unselectedTabImage;
        }
    }
}
