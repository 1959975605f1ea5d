/*
 * Parses the stage-selection payload: cleared stages, a stage-to-status map, characters, tasks, a
 * favorite character id, two progress floats and event ranking, points and joinability. Only the
 * status map needs reshaping, and every other value is read or converted directly from its key.
 */
using System.Collections.Generic;
using System.Linq;

namespace Lorderix.API.Quests
{
    public sealed class GetSelectStageResponse : ServerResponse
    {
        private static class ValueKey
        {
            public const string ClearedQuestStages = "cleared_quest_stages";
            public const string StageIdClearedStatusMap = "stage_id_cleared_status_map";
            public const string Characters = "characters";
            public const string Tasks = "tasks";
            public const string FavoriteCharacterId = "favorite_character_id";
            public const string StagesProgress = "stages_progress";
            public const string TasksProgress = "tasks_progress";
            public const string EventRanking = "event_ranking";
            public const string EventPt = "event_pt";
            public const string EventJoinable = "event_joinable";
        }

        public GetSelectStageResponse()
        {
        }

        public List<UserClearedQuestStage> UserClearedQuestStage { get; private set; }
        public Dictionary<int, QuestStageClearedStatus> StageIdClearedStatusMap { get; private set; }
        public List<Character> Characters { get; private set; }
        public List<QuestTask> Tasks { get; private set; }
        public int FavoriteCharacterId { get; private set; }
        public float StagesProgress { get; private set; }
        public float TasksProgress { get; private set; }
        public int EventRanking { get; private set; }
        public int EventPt { get; private set; }
        public bool EventJoinable { get; private set; }

        protected override void AfterInitialize(Dictionary<string, object> dictionary)
        {
            UserClearedQuestStage = Entity.ConvertToList<UserClearedQuestStage>(dictionary.GetValue(ValueKey.ClearedQuestStages));
            // Keys and values are each parsed with int.Parse, the values after ToString, so a
            // boxed 2 and "2" both work, but "2.5" throws FormatException and a null value throws.
            // The cast to QuestStageClearedStatus is unchecked, so unnamed codes pass through.
            StageIdClearedStatusMap = dictionary.GetValue<Dictionary<string, object>>(ValueKey.StageIdClearedStatusMap).ToDictionary(x => int.Parse(x.Key), x => (QuestStageClearedStatus)(int.Parse(x.Value.ToString())));
            Characters = Entity.ConvertToList<Character>(dictionary.GetValue(ValueKey.Characters));
            Tasks = Entity.ConvertToList<QuestTask>(dictionary.GetValue(ValueKey.Tasks));
            FavoriteCharacterId = dictionary.GetValue<int>(ValueKey.FavoriteCharacterId);
            // Read as floats with no range check, so whatever scale the server uses, such as 0 to
            // 1 or 0 to 100, is kept as sent.
            StagesProgress = dictionary.GetValue<float>(ValueKey.StagesProgress);
            TasksProgress = dictionary.GetValue<float>(ValueKey.TasksProgress);
            EventRanking = dictionary.GetValue<int>(ValueKey.EventRanking);
            EventPt = dictionary.GetValue<int>(ValueKey.EventPt);
            EventJoinable = dictionary.GetValue<bool>(ValueKey.EventJoinable);
        }
    }
}
