/*
 * Parses the deck-selection payload into quest tasks, decks, a list of random missions and a
 * single last mission, each converted by Entity from its own key. The tasks list is stored under a
 * property named Tasks though its key is "view_tasks".
 */
using Lorderix.Structures;
using System.Collections.Generic;

namespace Lorderix.API.Quests
{
    public sealed class GetSelectDeckResponse : ServerResponse
    {
        private static class ValueKey
        {
            public const string ViewTasks = "view_tasks";
            public const string ViewDecks = "view_decks";
            public const string RandomMissions = "random_missions";
            public const string LastMission = "last_mission";
        }

        public GetSelectDeckResponse()
        {
        }

        public List<ViewQuestTask> Tasks { get; private set; }
        public List<ViewDeck> ViewDecks { get; private set; }
        public QuestMission LastMission { get; private set; }
        public List<QuestMission> RandomMissions { get; private set; }

        protected override void AfterInitialize(Dictionary<string, object> dictionary)
        {
            Tasks = Entity.ConvertToList<ViewQuestTask>(dictionary.GetValue(ValueKey.ViewTasks));
            ViewDecks = Entity.ConvertToList<ViewDeck>(dictionary.GetValue(ValueKey.ViewDecks));
            RandomMissions = Entity.ConvertToList<QuestMission>(dictionary.GetValue(ValueKey.RandomMissions));
            // Converted with no null check, unlike the optional fields in other responses.
            LastMission = Entity.ConvertTo<QuestMission>(dictionary.GetValue(ValueKey.LastMission));
        }
    }
}
