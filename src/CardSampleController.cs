/*
 * Previews the artwork of one card in five image variants at once, each held by an
 * AsyncTextureLoader whose RequestedAsset is set to an asset chosen by a Card helper. onWillAppear
 * fills all five loaders with card id 0, both boolean arguments false, and reports completion at
 * once with no server call. Each of the four button handlers then reads the card id from the input
 * field and assigns all five loaders again with one of the four combinations of the two boolean
 * arguments, so the screen always shows a single id and a single combination across every variant.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using GameKit;

namespace Lorderix
{
    public class CardSampleController : AppSceneController
    {
        //=====================================================
        // Static.
        //=====================================================
        public static string SceneName { get { return "CardSample"; } }
        protected override BgmType BGM { get { return BgmType.None; } }

        //=====================================================
        // Value.
        //=====================================================
        [SerializeField] AsyncTextureLoader _fullCardImage;
        /// <summary>
        /// Each loader is paired with one Card helper, and the same pairing is kept in onWillAppear
        /// and in all four handlers.
        /// </summary>
        [SerializeField] AsyncTextureLoader _halfCardImage;
        [SerializeField] AsyncTextureLoader _noFrameCardImage;
        [SerializeField] AsyncTextureLoader _rectCardImage;
        [SerializeField] AsyncTextureLoader _squareCardImage;

        /// <summary>
        /// Text typed by the user; every handler parses it again instead of caching a number.
        /// </summary>
        [SerializeField] InputField _cardId;

        //=====================================================
        // Implement AppSceneController.
        //=====================================================
        public override void OnClickedBackButton()
        {
                
        }

        protected override void onWillAppear(ControllerParameter controllerParameter, Action<IControllerTransitionStatus> completion)
        {
			// Card id 0 gives every loader an initial asset before any button is pressed.
			_fullCardImage.RequestedAsset = Card.GetFullsizeFrameImageAsset(0, false, false);
			_halfCardImage.RequestedAsset = Card.GetHalfsizeFrameImageAsset(0, false, false);
			_noFrameCardImage.RequestedAsset = Card.GetFullsizeNoFrameImageAsset(0, false, false);
			_rectCardImage.RequestedAsset = Card.GetRectImageAsset(0, false, false);
			_squareCardImage.RequestedAsset = Card.GetSquareFrameImageAsset(0, false, false);

            // Nothing here waits for the textures, so the transition completes while they may
            // still be loading.
            completion(ControllerTransitionStatus.Completed);
        }

		/// <summary>
		/// Both boolean arguments are false. int.Parse throws FormatException on empty or
		/// non-numeric text and OverflowException beyond the int range, so a blank field stops the
		/// handler at its first line and no loader changes.
		/// </summary>
		public void DefaultNormalButton(){
			// The field is parsed five times per click; all five calls see the same text because
			// nothing in the handler changes it.
			_fullCardImage.RequestedAsset = Card.GetFullsizeFrameImageAsset(int.Parse(_cardId.text), false, false);
			_halfCardImage.RequestedAsset = Card.GetHalfsizeFrameImageAsset(int.Parse(_cardId.text), false, false);
			_noFrameCardImage.RequestedAsset = Card.GetFullsizeNoFrameImageAsset(int.Parse(_cardId.text), false, false);
			_rectCardImage.RequestedAsset = Card.GetRectImageAsset(int.Parse(_cardId.text), false, false);
			_squareCardImage.RequestedAsset = Card.GetSquareFrameImageAsset(int.Parse(_cardId.text), false, false);
		}
		/// <summary>
		/// Only the first boolean argument is true here.
		/// </summary>
		public void EvolvedNormalButton(){
			_fullCardImage.RequestedAsset = Card.GetFullsizeFrameImageAsset(int.Parse(_cardId.text), true, false);
			_halfCardImage.RequestedAsset = Card.GetHalfsizeFrameImageAsset(int.Parse(_cardId.text), true, false);
			_noFrameCardImage.RequestedAsset = Card.GetFullsizeNoFrameImageAsset(int.Parse(_cardId.text), true, false);
			_rectCardImage.RequestedAsset = Card.GetRectImageAsset(int.Parse(_cardId.text), true, false);
			_squareCardImage.RequestedAsset = Card.GetSquareFrameImageAsset(int.Parse(_cardId.text), true, false);
		}
		/// <summary>
		/// Only the second boolean argument is true here.
		/// </summary>
		public void DefaultSpecialButton(){
			_fullCardImage.RequestedAsset = Card.GetFullsizeFrameImageAsset(int.Parse(_cardId.text), false, true);
			_halfCardImage.RequestedAsset = Card.GetHalfsizeFrameImageAsset(int.Parse(_cardId.text), false, true);
			_noFrameCardImage.RequestedAsset = Card.GetFullsizeNoFrameImageAsset(int.Parse(_cardId.text), false, true);
			_rectCardImage.RequestedAsset = Card.GetRectImageAsset(int.Parse(_cardId.text), false, true);
			_squareCardImage.RequestedAsset = Card.GetSquareFrameImageAsset(int.Parse(_cardId.text), false, true);
		}
		/// <summary>
		/// Both boolean arguments are true here; otherwise the body matches the other three
		/// handlers.
		/// </summary>
		public void EvolvedSpecialButton(){
			_fullCardImage.RequestedAsset = Card.GetFullsizeFrameImageAsset(int.Parse(_cardId.text), true, true);
			_halfCardImage.RequestedAsset = Card.GetHalfsizeFrameImageAsset(int.Parse(_cardId.text), true, true);
			_noFrameCardImage.RequestedAsset = Card.GetFullsizeNoFrameImageAsset(int.Parse(_cardId.text), true, true);
			_rectCardImage.RequestedAsset = Card.GetRectImageAsset(int.Parse(_cardId.text), true, true);
			_squareCardImage.RequestedAsset = Card.GetSquareFrameImageAsset(int.Parse(_cardId.text), true, true);
		}
    }
}
