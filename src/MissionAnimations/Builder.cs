using System;
using System.Collections.Generic;
using GameKit;
using UnityEngine.UI;

using Lorderix.Live2d;

namespace Lorderix.MissionAnimations
{
    /// <summary>
    /// Builds the scene queue of one layer of the mission animation. Every layer gets the same
    /// scenes in the same order, so the three players stay in step; each scene does the part of
    /// its layer (0: background, characters and damage; 1: cards; 2: labels).
    /// </summary>
    public static class Builder
    {
        public static MissionAnimationPlayer Build(ref List<AsyncTask> tasks, int layerIndex, List<SpriteStudio.Controller> cardControllers,
            QuestMissionType missionType, bool succeeded,
            string advantageYear, List<int> advantageYearLinkCardsIndex,
            List<string> advantageAbilities, List<List<int>> advantageAbilitiesLinkCardsIndex,
            Asset[] cardSquareImages, Asset[] cardTransparentImages,
            List<bool> skillExecuteds, List<string> skills, List<string> skillDescriptions, List<string> skillMessages,
            List<int> cardPowers,
            Asset backgroundImage, Asset bgm,
            Live2dController target, Live2dController[] deck,
            Text advantagingYearLabel, Text advantagingAttributeLabel,
            Text damageLabel, Text skillLabel, Text skillMessageLabel,
            Action<int> onAttacked)
        {
            var player = new MissionAnimationPlayer();

            player.EnqueueScene(new EncounterScene(layerIndex, backgroundImage, bgm, target, ref tasks));

            if (!string.IsNullOrEmpty(advantageYear))
            {
                player.EnqueueScene(new AdvantageScene(layerIndex, advantageYear, advantagingYearLabel, advantageYearLinkCardsIndex, cardControllers));
            }
            for (int i = 0; i < advantageAbilities.Count; i++)
            {
                player.EnqueueScene(new AdvantageScene(layerIndex, advantageAbilities[i], advantagingAttributeLabel, advantageAbilitiesLinkCardsIndex[i], cardControllers));
            }

            // One attack per card, in deck order.
            for (int i = 0; i < cardPowers.Count; i++)
            {
                player.EnqueueScene(new AttackScene(layerIndex, i, cardControllers, cardSquareImages[i], cardTransparentImages[i],
                    skillExecuteds[i], skills[i], skillMessages[i], cardPowers[i],
                    deck, damageLabel, skillLabel, skillMessageLabel, onAttacked, ref tasks));
            }

            // The leader, the first deck card, is shown with the result.
            if (succeeded)
            {
                player.EnqueueScene(new Success(layerIndex, missionType, deck[0], ref tasks));
                player.EnqueueScene(new SuccessLoop(layerIndex, missionType));
            }
            else
            {
                player.EnqueueScene(new Failed(layerIndex, missionType, deck[0], ref tasks));
                player.EnqueueScene(new FailedLoop(layerIndex, missionType));
            }

            return player;
        }
    }
}
