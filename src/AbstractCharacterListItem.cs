/*
 * A character row shows one of three year backgrounds and the name, forwards clicks to an action
 * the caller supplies, and loads its thumbnail only while active. Show must run before Activate,
 * because Activate reads the character that Show stored. Deactivate turns the loader off only once
 * it holds an image.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix
{
    [RequireComponent(typeof(Button))]
    public abstract class AbstractCharacterListItem : ScrollRectDeactivatorItem 
    {
        [SerializeField] private Image _backgroundFirst;
        [SerializeField] private Image _backgroundSecond;
        [SerializeField] private Image _backgroundThird;
        [SerializeField] private AsyncTextureLoader _asyncTextureLoader;
        [SerializeField] private Text _name;

        private Character _character;
        private Button Button => _button ?? (_button = GetComponent<Button>());
        private Button _button;
        public void Show(Character character, Action onClick)
        {
            // Exactly one background stays visible when YearType is First, Second or Third; any
            // other value hides all three.
            _backgroundFirst.gameObject.SetActive(character.YearType == YearType.First);
            _backgroundSecond.gameObject.SetActive(character.YearType == YearType.Second);
            _backgroundThird.gameObject.SetActive(character.YearType == YearType.Third);

            _name.text = character.Name;
            _character = character;
            
            // Listeners are cleared first so a reused row never fires the previous character's
            // action.
            Button.onClick.RemoveAllListeners();
            Button.onClick.AddListener(() =>
            {
                onClick();
            });
            
            gameObject.SetActive(true);
        }
        
        public override void Activate()
        {
            _asyncTextureLoader.RequestedAsset = _character.ThumbnailImageAsset;
            _asyncTextureLoader.enabled = true;
        }

        public override void Deactivate()
        {
            if(_asyncTextureLoader.ImageAsset != null)            
            {
                _asyncTextureLoader.enabled = false;    
            }
        }
    }
}
