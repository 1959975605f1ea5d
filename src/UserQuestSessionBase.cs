/*
 * Base for a user's quest session state: stage and deck, tension, luck and stamina, current
 * location, turn counters, a finished flag, several per-character and per-location maps, item ids
 * and timestamps. Initialize copies each value under its ValueKey in one pass, then calls
 * AfterInitialize with the same dictionary. The maps and the item list are stored raw, as
 * string-keyed object dictionaries and an object list, so any typed view of them has to be built
 * in a subclass hook or by the caller.
 */
namespace Lorderix
{
    public class UserQuestSessionBase : Entity
    {
        /// <summary>
        /// Protected, so that subclasses reading extra keys share these names.
        /// </summary>
        protected static class ValueKey
        {
            public const string UserId = "user_id";
            public const string StageId = "stage_id";
            public const string DeckId = "deck_id";
            public const string Tension = "tension";
            public const string Luck = "luck";
            public const string Stamina = "stamina";
            public const string FavoriteCharacterId = "favorite_character_id";
            public const string CurrentLocationId = "current_location_id";
            public const string ElapsedTurnCount = "elapsed_turn_count";
            public const string Finished = "finished";
            public const string CharacterScoreMap = "character_score_map";
            public const string LocationCountMap = "location_count_map";
            public const string CharacterEventCountMap = "character_event_count_map";
            public const string TouchEventCountMap = "touch_event_count_map";
            public const string CharacterLocationMap = "character_location_map";
            public const string MissionDefeatedCountMap = "mission_defeated_count_map";
            public const string ExtendedTurnCount = "extended_turn_count";
            public const string CharacterLovePtMap = "character_love_pt_map";
            public const string RandomMissionEncounteredTurn = "random_mission_encountered_turn";
            public const string ItemIds = "item_ids";
            public const string UpdatedAt = "updated_at";
            public const string CreatedAt = "created_at";
        }

        public string UserId { get; private set; }
        public int StageId { get; private set; }
        public int DeckId { get; private set; }
        /// <summary>
        /// Tension and Stamina are read with GetValue&lt;float&gt;, unlike the int fields around
        /// them.
        /// </summary>
        public float Tension { get; private set; }
        public int Luck { get; private set; }
        public float Stamina { get; private set; }
        public int FavoriteCharacterId { get; private set; }
        public int CurrentLocationId { get; private set; }
        public int ElapsedTurnCount { get; private set; }
        public bool Finished { get; private set; }
        /// <summary>
        /// Each map below keeps its string keys and object values exactly as parsed. A caller that
        /// wants integer keys must parse them, as MissionResult does with int.Parse.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, object> CharacterScoreMapBase { get; private set; }
        public System.Collections.Generic.Dictionary<string, object> LocationCountMapBase { get; private set; }
        public System.Collections.Generic.Dictionary<string, object> CharacterEventCountMapBase { get; private set; }
        public System.Collections.Generic.Dictionary<string, object> TouchEventCountMapBase { get; private set; }
        public System.Collections.Generic.Dictionary<string, object> CharacterLocationMapBase { get; private set; }
        public System.Collections.Generic.Dictionary<string, object> MissionDefeatedCountMapBase { get; private set; }
        /// <summary>
        /// ExtendedTurnCount and ElapsedTurnCount are separate values, and nothing here adds them
        /// together.
        /// </summary>
        public int ExtendedTurnCount { get; private set; }
        public System.Collections.Generic.Dictionary<string, object> CharacterLovePtMapBase { get; private set; }
        public int RandomMissionEncounteredTurn { get; private set; }
        /// <summary>
        /// Read through GetList&lt;object&gt;, so the elements keep whatever boxed type parsing
        /// produced; a consumer must cast or convert each one.
        /// </summary>
        public System.Collections.Generic.List<object> ItemIdsBase { get; private set; }
        public System.DateTime UpdatedAt { get; private set; }
        public System.DateTime CreatedAt { get; private set; }

        public override void Initialize(System.Collections.Generic.Dictionary<string, object> dictionary)
        {
            // UserId is a string, unlike the numeric ids for stage, deck, character and location.
            UserId = dictionary.GetValue<string>(ValueKey.UserId);
            StageId = dictionary.GetValue<int>(ValueKey.StageId);
            DeckId = dictionary.GetValue<int>(ValueKey.DeckId);
            Tension = dictionary.GetValue<float>(ValueKey.Tension);
            Luck = dictionary.GetValue<int>(ValueKey.Luck);
            Stamina = dictionary.GetValue<float>(ValueKey.Stamina);
            FavoriteCharacterId = dictionary.GetValue<int>(ValueKey.FavoriteCharacterId);
            CurrentLocationId = dictionary.GetValue<int>(ValueKey.CurrentLocationId);
            ElapsedTurnCount = dictionary.GetValue<int>(ValueKey.ElapsedTurnCount);
            // Finished is read once as a bool, and nothing in this class changes it after
            // Initialize.
            Finished = dictionary.GetValue<bool>(ValueKey.Finished);
            CharacterScoreMapBase = dictionary.GetValue<System.Collections.Generic.Dictionary<string, object>>(ValueKey.CharacterScoreMap);
            LocationCountMapBase = dictionary.GetValue<System.Collections.Generic.Dictionary<string, object>>(ValueKey.LocationCountMap);
            CharacterEventCountMapBase = dictionary.GetValue<System.Collections.Generic.Dictionary<string, object>>(ValueKey.CharacterEventCountMap);
            TouchEventCountMapBase = dictionary.GetValue<System.Collections.Generic.Dictionary<string, object>>(ValueKey.TouchEventCountMap);
            CharacterLocationMapBase = dictionary.GetValue<System.Collections.Generic.Dictionary<string, object>>(ValueKey.CharacterLocationMap);
            MissionDefeatedCountMapBase = dictionary.GetValue<System.Collections.Generic.Dictionary<string, object>>(ValueKey.MissionDefeatedCountMap);
            ExtendedTurnCount = dictionary.GetValue<int>(ValueKey.ExtendedTurnCount);
            CharacterLovePtMapBase = dictionary.GetValue<System.Collections.Generic.Dictionary<string, object>>(ValueKey.CharacterLovePtMap);
            RandomMissionEncounteredTurn = dictionary.GetValue<int>(ValueKey.RandomMissionEncounteredTurn);
            ItemIdsBase = dictionary.GetList<object>(ValueKey.ItemIds);
            UpdatedAt = dictionary.GetValue<System.DateTime>(ValueKey.UpdatedAt);
            CreatedAt = dictionary.GetValue<System.DateTime>(ValueKey.CreatedAt);

            // Called only after every property above is set. Because all setters are private, an
            // override can read these values but must store any derived data in its own members.
            AfterInitialize(dictionary);
        }

        /// <summary>
        /// Empty by default, so a plain session object needs no extra keys.
        /// </summary>
        protected virtual void AfterInitialize(System.Collections.Generic.Dictionary<string, object> dictionary)
        {
        }
    }
}
