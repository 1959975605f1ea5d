/*
 * Second quest-failed panel that reuses the clear-result base view's Show, passing its own
 * serialized popup animator in the animator position.
 */
using Lorderix.Structures;
using Lorderix.Structures.Quests;
using Lorderix.UserModifications;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lorderix.QuestResults
{
    public class QuestFailedResult2View : QuestClearResult1View
    {
        [SerializeField]
        private Animator _popup = null;

        public void Show(UserModification mod, ViewSessionStatus status, List<ViewCardBattle> cards, List<CardDiff> cardDiffs, Dictionary<int, int> cardLevelExpMap, Action callback)
        {
            Show(mod, status, cards, cardDiffs, cardLevelExpMap, _popup, callback);
        }
    }
}
