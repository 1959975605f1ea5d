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
            // The listener is added without clearing earlier ones, so each call to Show stacks
            // another callback on the same button.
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
