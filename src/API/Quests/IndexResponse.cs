/*
 * Builds the quest index: stages, then quests with their cleared status split into main quests and
 * at most one event quest, plus the current event. Stages must be parsed before quests, because
 * each quest is classified by looking up its stage. Absent sections leave their properties null.
 */
using System.Collections.Generic;
using System.Linq;

namespace Lorderix.API.Quests
{
    public sealed class IndexResponse : ServerResponse
    {
        private static class ValueKey
        {
            public const string Stages = "stages";
            public const string Quests = "quests";
            public const string QuestIdClearedStatusMap = "quest_id_cleared_status_map";
            public const string ClearedStageIds = "cleared_stage_ids";
            public const string CurrentEvent = "current_event";
        }

        public IndexResponse()
        {
        }

        public List<QuestStage> Stages { get; private set; }
        public List<Quest> MainQuests { get; private set; }
        public Quest EventQuest { get; private set; }
        public Lorderix.Event CurrentEvent { get; private set; }

        protected override void AfterInitialize(Dictionary<string, object> dictionary)
        {
            // Each section is parsed only when its key exists and is non-null, so a partial
            // payload leaves the matching properties null.
            if (dictionary.ContainsKey(ValueKey.Stages) && dictionary.GetValue(ValueKey.Stages) != null)
                Stages = Entity.ConvertToList<QuestStage>(dictionary.GetValue(ValueKey.Stages));

            if (dictionary.ContainsKey(ValueKey.Quests) && dictionary.GetValue(ValueKey.Quests) != null)
            {
                MainQuests = new List<Quest>();
                var quests = Entity.ConvertToList<Quest>(dictionary.GetValue(ValueKey.Quests));
                // This map is read without a presence check, so when quests are sent it must be
                // sent too.
                var questIdClearedStatusMap = dictionary.GetValue<Dictionary<string, object>>(ValueKey.QuestIdClearedStatusMap)
                    .ToDictionary(x => int.Parse(x.Key), x => (QuestStageClearedStatus)(int.Parse(x.Value.ToString())));
                foreach (var quest in quests)
                {
                    // Throws KeyNotFoundException if a quest id has no status entry.
                    quest.ClearedStatus = questIdClearedStatusMap[quest.Id];
                    // Find returns the first stage with this quest id. When stages were not sent
                    // every quest goes to MainQuests.
                    var stage = Stages == null ? null : Stages.Find(a => a.QuestId == quest.Id);
                    if (stage != null && stage.IsEventStage)
                    {
                        // With several event-stage quests the last one wins. E.g. quests 1 and 2,
                        // where only 2's stage is an event stage, give MainQuests [1] and
                        // EventQuest 2.
                        EventQuest = quest;
                    }
                    else
                    {
                        MainQuests.Add(quest);
                    }
                }
            }

            if (dictionary.ContainsKey(ValueKey.CurrentEvent) && dictionary.GetValue(ValueKey.CurrentEvent) != null)
                CurrentEvent = Entity.ConvertTo<Lorderix.Event>(dictionary.GetValue(ValueKey.CurrentEvent));
        }
    }
}
