/*
 * Binds a tab to one RareType, shows that type's label and reports the type to the callback on
 * click. SetSelect marks the tab as the chosen one.
 */
using System;
using Lorderix.Cards;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.Gachas
{
    public class RarityTab : MonoBehaviour
    {
        public RareType RareType
        {
            get;
            private set;
        }

        [SerializeField]
        Text _rarity;

        [SerializeField]
        Button _tab;

        [SerializeField]
        Image _on;

        public void Show(RareType rareType, Action<RareType> callback)
        {
            // Stored so owners can ask which type this tab stands for.
            RareType = rareType;
            _rarity.text = rareType.ToLabel();
            _tab.onClick.RemoveAllListeners();
            _tab.onClick.AddListener(() => callback(rareType));
        }

        public void SetSelect(bool selected)
        {
            _on.gameObject.SetActive(selected);
            // The selected tab is not interactable, so clicking the active tab does not fire the
            // callback again.
            _tab.interactable = !selected;
        }
    }
}
