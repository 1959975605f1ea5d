/*
 * Parses the quest tension reward list into ViewQuestTensionReward entities from a single key.
 */
using System.Collections.Generic;
using Lorderix.Structures;

namespace Lorderix.API.Quests
{
    public sealed class GetTensionRewardsResponse : ServerResponse
    {
        private static class ValueKey
        {
            public const string ViewQuestTensionReward = "view_quest_tension_rewards";
        }

        public GetTensionRewardsResponse()
        {
        }

        public List<ViewQuestTensionReward> ViewQuestTensionRewards { get; private set; }

        protected override void AfterInitialize(Dictionary<string, object> dictionary)
        {
            ViewQuestTensionRewards = Entity.ConvertToList<ViewQuestTensionReward>(dictionary.GetValue(ValueKey.ViewQuestTensionReward));

        }
    }
}
