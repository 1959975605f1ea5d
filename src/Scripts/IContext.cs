/*
 * Story script commands call this interface to act on the screen. Five methods take a callback for
 * the command to wait on: Talk, Select, Touch, PlayModifyStatusEffect, and UpdateLive2d through
 * its complete parameter. The other methods take no callback and give no completion signal.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lorderix.Scripts
{
    /// <summary>
    /// The screen a story script plays on; each command of Scripts/Commands calls one of these.
    /// </summary>
    public interface IContext
    {
        void Talk(string speaker, string text, Commands.Talk.BalloonType balloon, Commands.Talk.SlideAnimationType slide, Action callback);
        void Select(Dictionary<string, object> selections, Action callback);
        void Touch(Dictionary<string, object> touchableParts, Action callback);
        void UpdateLive2d(string id, Live2dAsset asset, string motion, string expression, float? pos, float positionY, Action complete);
        void DeleteLive2d(string id);
        void PlayModifyStatusEffect(Dictionary<string, object> statusDiffMap, Action callback);
        void LipSync(string live2dId);
        void SetStillImage(Texture texture);
        void UpdateCharacter(string id, GameKit.Asset baseTexture, GameKit.Asset expressionTexture, float? position, bool active, Vector2? expressionPosition);
        void SetBackground(Texture texture, string displayName);
        void Quake();
        void PlayOneShotEffect(string effectName, Dictionary<string, object> statement);
        void PlayEmotionEffect(string id, string name, Vector2 position);
    }
}
