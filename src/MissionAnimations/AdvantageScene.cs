/*
 * OnWillPlay and OnFinished both go through SetShown, so whatever is turned on before
 * "scene2-advantage" plays is turned off after it. A layer index other than 1 or 2 changes
 * nothing, and only the motion plays.
 */
using System.Collections.Generic;
using UnityEngine.UI;

using Lorderix.SpriteStudio;
using Controller = Lorderix.SpriteStudio.Controller;

namespace Lorderix.MissionAnimations
{
    /// <summary>
    /// Shows one advantage (the advantaged year or an advantaged ability) with the cards that
    /// have it. Layer 1 shows the cards and layer 2 the label.
    /// </summary>
    public class AdvantageScene : SpriteStudio.Scene
    {
        /// <summary>
        /// The lists are stored, not copied, so card controllers added to the shared list later are
        /// still found when the scene plays.
        /// </summary>
        public AdvantageScene(int layerIndex, string text, Text label, List<int> linkCardsIndex, List<SpriteStudio.Controller> cardControllers)
        {
            this._layerIndex = layerIndex;
            this._text = text;
            this._label = label;
            this._linkCardsIndex = linkCardsIndex;
            this._cardControllers = cardControllers;
        }

        public override WaitType WaitType
        {
            get
            {
                // The scene moves on by time and is not held for a tap.
                return WaitType.Time;
            }
        }

        public override string MotionName
        {
            get
            {
                return "scene2-advantage";
            }
        }

        public override void OnWillPlay(Controller animation)
        {
            SetShown(true);
        }

        public override void OnFinished(Controller animation)
        {
            SetShown(false);
        }

        private void SetShown(bool shown)
        {
            if (this._layerIndex == 1)
            {
                foreach (var index in this._linkCardsIndex)
                {
                    // The card controllers are made when their prefab loads and may be fewer.
                    if (index < this._cardControllers.Count)
                    {
                        this._cardControllers[index].gameObject.SetActive(shown);
                    }
                }
            }
            if (this._layerIndex == 2)
            {
                // The text is also cleared on hiding, so the label holds nothing while it is
                // inactive.
                this._label.text = shown ? this._text : string.Empty;
                this._label.gameObject.SetActive(shown);
            }
        }

        private int _layerIndex;

        private string _text;

        private Text _label;

        /// <summary>
        /// Indexes into _cardControllers that name the cards with this advantage.
        /// </summary>
        private List<int> _linkCardsIndex;

        private List<SpriteStudio.Controller> _cardControllers;
    }
}
