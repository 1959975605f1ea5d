/*
 * Plays one card's attack on one of the three layers: the same constructor arguments build one
 * instance per layer, and the layer index decides what each instance touches. Layer 1 queues its
 * card textures on the shared loading list at construction, and they are applied when the scene
 * starts if the loads have finished by then. Layer 0 shows one deck character and, through Skip,
 * reports the card's power once. Layers 1 and 2 fill their labels when the scene starts and clear
 * them when it finishes. The motion is chosen by whether the skill ran, so all three layers play
 * the same one.
 */
using System;
using System.Collections.Generic;
using GameKit;
using UnityEngine;
using UnityEngine.UI;

using Lorderix.Live2d;
using Lorderix.SpriteStudio;
using Controller = Lorderix.SpriteStudio.Controller;

namespace Lorderix.MissionAnimations
{
    /// <summary>
    /// One deck card attacks. Layer 0 shows the card's character and hands the damage on when the
    /// motion stops; layer 1 shows the card and the damage; layer 2 shows the skill when it was
    /// executed.
    /// </summary>
    public class AttackScene : SpriteStudio.Scene
    {
        /// <summary>
        /// Stores everything for all layers, but only layer 1 requests textures; the texture fields
        /// stay null until each load's callback runs.
        /// </summary>
        public AttackScene(int layerIndex, int cardIndex, List<SpriteStudio.Controller> cardControllers, Asset squareImage, Asset transparentImage, bool skillExecuted, string skill, string skillMessage, int power, Live2dController[] deck, Text damageLabel, Text skillLabel, Text skillMessageLabel, Action<int> onAttacked, ref List<AsyncTask> loadingTasks)
        {
            this._layerIndex = layerIndex;
            this._cardIndex = cardIndex;
            this._cardControllers = cardControllers;
            this._skillExecuted = skillExecuted;
            this._skill = skill;
            this._skillMessage = skillMessage;
            this._power = power;
            this._deck = deck;
            this._damageLabel = damageLabel;
            this._skillLabel = skillLabel;
            this._skillMessageLabel = skillMessageLabel;
            this._onAttacked = onAttacked;
            if (layerIndex == 1)
            {
                loadingTasks.Add(squareImage.GetMainAssetAsync<Texture2D>(delegate(Texture2D texture)
                {
                    this._squareTexture = texture;
                }));
                loadingTasks.Add(transparentImage.GetMainAssetAsync<Texture2D>(delegate(Texture2D texture)
                {
                    this._transparentTexture = texture;
                }));
            }
        }

        public override WaitType WaitType
        {
            get
            {
                return WaitType.Time;
            }
        }

        public override string MotionName
        {
            get
            {
                // For example, with _skillExecuted true every layer plays "scene3-attack_skill";
                // otherwise "scene3-attack".
                return this._skillExecuted ? "scene3-attack_skill" : "scene3-attack";
            }
        }

        public override void OnWillPlay(Controller animation)
        {
            switch (this._layerIndex)
            {
                case 0:
                    // Only the attacking card's character is shown.
                    for (int i = 0; i < this._deck.Length; i++)
                    {
                        // With _cardIndex 2 and five deck characters, only deck[2] is shown and
                        // the other four are hidden; the next attack scene resets all of them
                        // again.
                        this._deck[i].IsVisible = (i == this._cardIndex);
                    }
                    break;
                case 1:
                    var card = CardController;
                    // CardController is null while the controller list is shorter than _cardIndex,
                    // and then the card is not shown, but the damage is still written.
                    if (card)
                    {
                        card.gameObject.SetActive(true);
                        // A texture whose load has not finished is still null, so that slot keeps
                        // whatever its material table already holds.
                        if (this._squareTexture)
                        {
                            // Slot 0 takes the square image and slot 1 the transparent one.
                            card.Root.TextureChangeTableMaterial(0, this._squareTexture);
                        }
                        if (this._transparentTexture)
                        {
                            card.Root.TextureChangeTableMaterial(1, this._transparentTexture);
                        }
                    }
                    // The power is written as a plain integer, e.g. 1200 becomes "1200".
                    this._damageLabel.text = this._power.ToString();
                    break;
                case 2:
                    // Without a skill both labels are blanked, so no text from an earlier attack
                    // stays on screen.
                    this._skillLabel.text = this._skillExecuted ? this._skill : string.Empty;
                    this._skillMessageLabel.text = this._skillExecuted ? this._skillMessage : string.Empty;
                    break;
            }
        }

        public override void OnStopped(Controller animation)
        {
            // Stopping goes through Skip, so on layer 0 the power is reported even when the motion
            // does not run to its end; the flag in Skip keeps that to one report.
            Skip();
        }

        public override void OnFinished(Controller animation)
        {
            switch (this._layerIndex)
            {
                // Layer 1 hides the card and clears the damage, so the next attack scene starts
                // from an empty card slot; layer 0 has nothing to undo here.
                case 1:
                    var card = CardController;
                    if (card)
                    {
                        card.gameObject.SetActive(false);
                    }
                    this._damageLabel.text = string.Empty;
                    break;
                case 2:
                    this._skillLabel.text = string.Empty;
                    this._skillMessageLabel.text = string.Empty;
                    break;
            }
        }

        /// <summary>
        /// Hands the damage on once, from layer 0 only, whether the scene played or was skipped.
        /// </summary>
        public void Skip()
        {
            // Other layers never report; on layer 0 a second call, e.g. the skip button followed
            // by a stop, returns here.
            if (this._layerIndex != 0 || this._attacked)
            {
                return;
            }
            // The flag is set before the callback runs, so a call to Skip made from inside the
            // callback does not report twice.
            this._attacked = true;
            if (this._onAttacked != null)
            {
                this._onAttacked(this._power);
            }
        }

        /// <summary>
        /// The card controllers are made when their prefab loads, so the list may still be short.
        /// </summary>
        private SpriteStudio.Controller CardController
        {
            get
            {
                // With three controllers made so far and _cardIndex 4, this gives null.
                return this._cardIndex < this._cardControllers.Count ? this._cardControllers[this._cardIndex] : null;
            }
        }

        private int _layerIndex;
        private int _cardIndex;
        private List<SpriteStudio.Controller> _cardControllers;
        private Texture2D _squareTexture;
        private Texture2D _transparentTexture;
        private bool _skillExecuted;
        private string _skill;
        private string _skillMessage;
        private int _power;
        private Live2dController[] _deck;
        private Text _damageLabel;
        private Text _skillLabel;
        private Text _skillMessageLabel;
        private Action<int> _onAttacked;
        private bool _attacked;
    }
}
