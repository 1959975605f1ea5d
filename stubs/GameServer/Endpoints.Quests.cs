// Stand-in of the game's server: quest select (quests, stages, decks) and the quest session, whose state the
// server keeps per player and answers each update_session from (server-api.md §3 Quests, §3.1).
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public sealed partial class Server
    {
        const string StructureNamespace = "Lorderix.Structures.Quests.";

        Dictionary<string, object> QuestRules { get { return (Dictionary<string, object>)State.Master["quest_rules"]; } }

        Dictionary<string, object> QuestSession
        {
            get { object s; return State.Player.TryGetValue("user_quest_session", out s) ? (Dictionary<string, object>)s : null; }
            set { State.Player["user_quest_session"] = value; }
        }

        static Dictionary<string, object> QuestMap(params object[] pairs)
        {
            var map = new Dictionary<string, object>();
            for (var i = 0; i < pairs.Length; i += 2)
            {
                map[(string)pairs[i]] = pairs[i + 1];
            }
            return map;
        }

        /// <summary>AP (st) or BP as of now: the stored value plus one per healing interval since it was stored, up to the cap.</summary>
        int QuestPoints(string stat)
        {
            var initial = (Dictionary<string, object>)State.Settings["initial_settings"];
            var minutes = State.Int(initial[stat == "st" ? "heal_minutes_per_st" : "heal_minutes_per_bp"]);
            var max = stat == "st" ? State.Int(State.Player["max_st"]) : State.Int(initial["max_bp_count"]);
            var passed = (DateTime.Now - State.Date(State.User[stat + "_updated_at"]).Value).TotalMinutes;
            return Math.Max(State.Int(State.User[stat]), Math.Min(max, State.Int(State.User[stat]) + (int)(passed / minutes)));
        }

        void SetQuestPoints(string stat, int value)
        {
            State.User[stat] = value;
            State.User[stat + "_updated_at"] = State.Now();
        }

        static Dictionary<string, object> QuestAsset(string code)
        {
            return QuestMap("code", code);
        }

        // ---- quest select ----

        Dictionary<string, object> QuestClearedStage(int stageId)
        {
            return FindById(State.PlayerRows("user_cleared_quest_stages"), "quest_stage_id", stageId);
        }

        /// <summary>A stage is open when it is the first of the chain or the stage before it has been cleared (an event's stage only while its event runs).</summary>
        List<Dictionary<string, object>> QuestOpenStages()
        {
            var stages = State.MasterRows("quest_stages");
            return stages.Where(s => QuestStageInSeason(s) && (FindById(stages, "id", State.Int(s["previous_stage_id"])) == null
                || QuestClearedStage(State.Int(s["previous_stage_id"])) != null)).ToList();
        }

        List<Dictionary<string, object>> QuestStageTasks(int stageId)
        {
            return State.MasterRows("quest_tasks").Where(t => State.Int(t["stage_id"]) == stageId).ToList();
        }

        /// <summary>New = not cleared, Clear = cleared, Complete = cleared with every task (QuestStageClearedStatus 0/1/2).</summary>
        int QuestStageStatus(int stageId)
        {
            var cleared = QuestClearedStage(stageId);
            if (cleared == null)
            {
                return 0;
            }
            var done = ((List<object>)cleared["completed_task_ids"]).Select(State.Int).ToList();
            return QuestStageTasks(stageId).All(t => done.Contains(State.Int(t["id"]))) ? 2 : 1;
        }

        [Route("quests")]
        Dictionary<string, object> QuestIndex(Request request)
        {
            var stages = QuestOpenStages();
            var quests = State.MasterRows("quests").Where(q => stages.Any(s => State.Int(s["quest_id"]) == State.Int(q["id"]))).ToList();
            var allStages = State.MasterRows("quest_stages");
            return new Dictionary<string, object>
            {
                { "stages", stages },
                { "quests", quests },
                {
                    "quest_id_cleared_status_map", quests.ToDictionary(q => q["id"].ToString(), q => (object)allStages
                        .Where(s => State.Int(s["quest_id"]) == State.Int(q["id"])).Min(s => QuestStageStatus(State.Int(s["id"]))))
                },
                { "current_event", State.MasterRows("events").FirstOrDefault(e => Active(e, DateTime.Now)) },
            };
        }

        [Route("quests/get_select_stage")]
        Dictionary<string, object> GetSelectStage(Request request)
        {
            var questId = IntParam(request, "quest_id") ?? 0;
            var stages = QuestOpenStages().Where(s => State.Int(s["quest_id"]) == questId).ToList();
            if (stages.Count == 0)
            {
                return Error("quest " + questId + " is not open");
            }
            var allStages = State.MasterRows("quest_stages").Where(s => State.Int(s["quest_id"]) == questId).ToList();
            var allTasks = allStages.SelectMany(s => QuestStageTasks(State.Int(s["id"]))).ToList();
            var cleared = allStages.Select(s => QuestClearedStage(State.Int(s["id"]))).Where(c => c != null).ToList();
            var characterIds = stages.SelectMany(s => ((List<object>)s["character_ids"]).Select(State.Int)).Distinct().ToList();
            var ev = CurrentEvent();
            return new Dictionary<string, object>
            {
                { "cleared_quest_stages", cleared },
                { "stage_id_cleared_status_map", stages.ToDictionary(s => s["id"].ToString(), s => (object)QuestStageStatus(State.Int(s["id"]))) },
                { "characters", State.MasterRows("characters").Where(c => characterIds.Contains(State.Int(c["id"]))).ToList() },
                { "tasks", allTasks },
                { "favorite_character_id", State.Int(State.Player["favorite_character_id"]) },
                { "stages_progress", (float)cleared.Count / allStages.Count },
                { "tasks_progress", allTasks.Count == 0 ? 0f : (float)cleared.Sum(c => ((List<object>)c["completed_task_ids"]).Count) / allTasks.Count },
                { "event_ranking", ev == null ? 0 : RankOf(EventRanking(ev, false), TalkPlayerId) },
                { "event_pt", ev == null ? 0 : PlayerEventScore(ev) },
                { "event_joinable", State.MasterRows("events").Any(e => Active(e, DateTime.Now)) },
            };
        }

        Dictionary<string, object> QuestViewTask(Dictionary<string, object> task)
        {
            var cleared = QuestClearedStage(State.Int(task["stage_id"]));
            var content = ViewContent((Dictionary<string, object>)((List<object>)task["content_maps"])[0]);
            return new Dictionary<string, object>
            {
                { "task", task },
                { "description", task["description"] },
                { "content_description", content["display_name"] + " " + content["amount_with_suffix"] },
                { "image_asset", content["image_asset"] },
                { "cleared", cleared != null && ((List<object>)cleared["completed_task_ids"]).Select(State.Int).Contains(State.Int(task["id"])) },
            };
        }

        Dictionary<string, object> QuestViewDeck(Dictionary<string, object> userDeck)
        {
            var owned = State.PlayerRows("user_cards");
            return new Dictionary<string, object>
            {
                { "user_deck", userDeck },
                { "synchronize_skill_name", "" },
                { "synchronize_character_ids", new List<object>() },
                { "view_cards", ((List<object>)userDeck["card_ids"]).Select(id => (object)CardViewBattle(FindById(owned, "card_id", State.Int(id)))).ToList() },
            };
        }

        Dictionary<string, object> QuestLastMission(int stageId)
        {
            return State.MasterRows("quest_missions").First(m => State.Int(m["stage_id"]) == stageId && State.Int(m["type_id"]) == 4);
        }

        [Route("quests/get_select_deck")]
        Dictionary<string, object> GetSelectDeck(Request request)
        {
            var stageId = IntParam(request, "stage_id") ?? 0;
            if (QuestOpenStages().All(s => State.Int(s["id"]) != stageId))
            {
                return Error("stage " + stageId + " is not open");
            }
            return new Dictionary<string, object>
            {
                { "view_tasks", QuestStageTasks(stageId).Select(t => (object)QuestViewTask(t)).ToList() },
                { "view_decks", State.PlayerRows("user_decks").Select(d => (object)QuestViewDeck(d)).ToList() },
                { "random_missions", State.MasterRows("quest_missions").Where(m => State.Int(m["stage_id"]) == stageId && State.Int(m["type_id"]) < 4).ToList() },
                { "last_mission", QuestLastMission(stageId) },
            };
        }

        /// <summary>Tension ranges of the stage's result: a drop of the stage's first-clear content, more of it the higher the range.</summary>
        [Route("quests/get_tension_rewards")]
        Dictionary<string, object> GetTensionRewards(Request request)
        {
            var stage = FindById(State.MasterRows("quest_stages"), "id", IntParam(request, "stage_id") ?? 0);
            if (stage == null)
            {
                return Error("no such stage");
            }
            var max = State.Int(QuestRules["max_tension"]);
            var content = (Dictionary<string, object>)stage["first_clear_content_map"];
            return new Dictionary<string, object>
            {
                {
                    "view_quest_tension_rewards", Enumerable.Range(0, 3).Select(i => (object)new Dictionary<string, object>
                    {
                        { "range_id", i + 1 }, { "range_min", i * max / 3 }, { "range_max", (i + 1) * max / 3 },
                        { "view_contents", new List<object> { ViewContent(QuestMap("type", content["type"], "id", content["id"], "amount", i + 1)) } },
                    }).ToList()
                },
            };
        }

        // ---- the quest session ----

        /// <summary>Starts a session on an open stage with one of the player's decks; the stage's AP cost is paid.</summary>
        [Route("quests/create_session")]
        Dictionary<string, object> CreateQuestSession(Request request)
        {
            var stageId = IntParam(request, "stage_id") ?? 0;
            var deckId = IntParam(request, "deck_id") ?? 0;
            var stage = QuestOpenStages().FirstOrDefault(s => State.Int(s["id"]) == stageId);
            if (stage == null || FindById(State.PlayerRows("user_decks"), "deck_id", deckId) == null)
            {
                return Error("このステージには挑戦できません");
            }
            var cost = State.Int(stage["cost"]);
            if (QuestPoints("st") < cost)
            {
                return Error("APが不足しています");
            }
            SetQuestPoints("st", QuestPoints("st") - cost);
            var rules = QuestRules;
            var locations = ((List<object>)stage["location_ids"]).Select(State.Int).ToList();
            QuestSession = new Dictionary<string, object>
            {
                { "user_id", State.User["id"] }, { "stage_id", stageId }, { "deck_id", deckId },
                { "tension", State.Int(rules["start_tension"]) }, { "luck", State.Int(rules["start_luck"]) }, { "stamina", State.Int(rules["start_stamina"]) },
                { "favorite_character_id", State.Int(State.Player["favorite_character_id"]) },
                { "current_location_id", locations[0] }, { "elapsed_turn_count", 0 }, { "finished", false },
                { "character_score_map", ((List<object>)stage["character_ids"]).ToDictionary(c => c.ToString(), c => (object)0) },
                { "location_count_map", new Dictionary<string, object>() },
                { "character_event_count_map", new Dictionary<string, object>() },
                { "touch_event_count_map", new Dictionary<string, object>() },
                { "character_location_map", new Dictionary<string, object>() },
                { "mission_defeated_count_map", new Dictionary<string, object>() },
                { "extended_turn_count", 0 },
                { "character_love_pt_map", new Dictionary<string, object>() },
                { "random_mission_encountered_turn", 0 },
                { "item_ids", new List<object>() },
                { "created_at", State.Now() }, { "updated_at", State.Now() },
                // kept by the server only: the step the session waits at, the damage dealt so far, the BP used
                { "phase", "select_location" }, { "damage", 0 }, { "bp_used", 0 },
            };
            QuestPlaceCharacters(stage);
            return QuestSessionReply(stage, true, QuestNextStructures(stage));
        }

        [Route("quests/resume_session")]
        Dictionary<string, object> ResumeQuestSession(Request request)
        {
            var session = QuestSession;
            if (session == null)
            {
                return Error("再開できるクエストはありません");
            }
            var stage = FindById(State.MasterRows("quest_stages"), "id", State.Int(session["stage_id"]));
            var phase = (string)session["phase"];
            if (phase == "after_location")
            {
                session["phase"] = "select_location";
            }
            return QuestSessionReply(stage, true, phase == "lost" ? QuestLostStructures(stage)
                : phase == "location_event" ? QuestPendingEventStructures() : QuestNextStructures(stage));
        }

        [Route("quests/retire_session")]
        Dictionary<string, object> RetireQuestSession(Request request)
        {
            if (QuestSession == null)
            {
                return Error("クエストは終了しています");
            }
            QuestSession = null;
            return new Dictionary<string, object>();
        }

        /// <summary>The player's answer to the step the session waits at, or (no answer) the session's next step.</summary>
        [Route("quests/update_session")]
        Dictionary<string, object> UpdateQuestSession(Request request)
        {
            var session = QuestSession;
            if (session == null || (bool)session["finished"])
            {
                return Error("クエストは終了しています");
            }
            var stage = FindById(State.MasterRows("quest_stages"), "id", State.Int(session["stage_id"]));
            var phase = (string)session["phase"];
            var locationId = IntParam(request, "quest_parameters[location_id]");
            if (locationId != null)
            {
                return phase == "select_location" ? SelectQuestLocation(stage, locationId.Value) : Error("場所は選べません");
            }
            if (request.Params.ContainsKey("quest_parameters[execute]"))
            {
                return phase == "mission" ? QuestExecuteMission(stage, BoolParam(request, "quest_parameters[execute]"), IntParam(request, "quest_parameters[cost]") ?? 0) : Error("依頼はありません");
            }
            if (request.Params.ContainsKey("quest_parameters[retry]"))
            {
                return phase == "lost" ? QuestAnswerLost(stage, request) : Error("再挑戦はできません");
            }
            if (phase == "location_event")
            {
                return QuestAnswerLocationEvent(stage, request);
            }
            if (phase == "after_location")
            {
                session["phase"] = "select_location";
            }
            return QuestSessionReply(stage, false, QuestNextStructures(stage));
        }

        /// <summary>Characters walk on each turn: the i-th character stands at location (i + turn) of the stage's locations.</summary>
        void QuestPlaceCharacters(Dictionary<string, object> stage)
        {
            var session = QuestSession;
            var locations = ((List<object>)stage["location_ids"]).Select(State.Int).ToList();
            var characters = ((List<object>)stage["character_ids"]).Select(State.Int).ToList();
            var turn = State.Int(session["elapsed_turn_count"]);
            session["character_location_map"] = characters.Select((c, i) => new { c, i })
                .ToDictionary(x => x.c.ToString(), x => (object)locations[(x.i + turn) % locations.Count]);
        }

        int QuestRemainingTurns(Dictionary<string, object> stage)
        {
            var session = QuestSession;
            return State.Int(stage["turn_count"]) + State.Int(session["extended_turn_count"]) - State.Int(session["elapsed_turn_count"]);
        }

        /// <summary>While turns remain: choose a location; after the last turn: the stage's last mission.</summary>
        List<object> QuestNextStructures(Dictionary<string, object> stage)
        {
            var session = QuestSession;
            if (QuestRemainingTurns(stage) > 0)
            {
                return new List<object>
                {
                    QuestStructure("BeforeSelectLocation",
                        "location_ids", stage["location_ids"],
                        "message", QuestRules["select_message"],
                        "character_location_map", session["character_location_map"],
                        "character_score_map", session["character_score_map"]),
                };
            }
            session["phase"] = "mission";
            var battle = QuestBattleMission(stage);
            var deck = QuestViewDeck(FindById(State.PlayerRows("user_decks"), "deck_id", State.Int(session["deck_id"])));
            // a raid met here comes first (its loop leads to the raid); the last mission waits behind it (Endpoints.Raids.cs)
            var raid = RaidEncounter(stage);
            return new List<object>
            {
                QuestStructure("MissionEncounterAnimation", "battle_mission", raid == null ? battle : RaidBattleQuestMission(raid), "user_raid_mission_id", raid == null ? null : raid["id"]),
                QuestStructure("BeforeMission",
                    "battle_mission", battle, "refusable", false, "view_deck", deck,
                    "stamina_boost", QuestStaminaBoost(), "stamina", State.Int(session["stamina"]), "max_stamina", State.Int(QuestRules["max_stamina"]),
                    "bp_boost_map", QuestRules["bp_boost_map"]),
            };
        }

        /// <summary>Guts above the middle strengthen the deck, below it weaken it (1.0 at 50 of 100).</summary>
        float QuestStaminaBoost()
        {
            return 0.5f + State.Int(QuestSession["stamina"]) / (float)State.Int(QuestRules["max_stamina"]);
        }

        Dictionary<string, object> QuestBattleMission(Dictionary<string, object> stage)
        {
            var mission = QuestLastMission(State.Int(stage["id"]));
            var character = FindById(State.MasterRows("characters"), "id", State.Int(mission["character_id"]));
            return new Dictionary<string, object>
            {
                { "mission", mission },
                { "previous_damage", State.Int(QuestSession["damage"]) },
                { "background_id", mission["background_id"].ToString() },
                { "time_range", mission["time_range"].ToString() },
                { "bgm_asset", QuestAsset("sound/bgm/mission.wav.unity3d") },
                { "character_name", character["name"] },
            };
        }

        /// <summary>
        /// A turn passes at the chosen location: the characters there hold an event (tension, their score and
        /// love points rise); an empty location lets the player rest (guts rise).
        /// </summary>
        Dictionary<string, object> SelectQuestLocation(Dictionary<string, object> stage, int locationId)
        {
            var session = QuestSession;
            var location = FindById(State.MasterRows("quest_locations"), "id", locationId);
            if (location == null || !((List<object>)stage["location_ids"]).Select(State.Int).Contains(locationId))
            {
                return Error("その場所には行けません");
            }
            var rules = QuestRules;
            session["current_location_id"] = locationId;
            QuestCount((Dictionary<string, object>)session["location_count_map"], locationId.ToString(), 1);
            var met = ((Dictionary<string, object>)session["character_location_map"]).Where(p => State.Int(p.Value) == locationId).Select(p => p.Key).ToList();
            var structures = new List<object>();
            string message;
            var locationEvent = QuestLocationEvent(stage, locationId);
            if (locationEvent != null)
            {
                // the location's own event takes the turn (Endpoints.QuestEvents.cs)
                message = ((string)rules["visit_message"]).Replace("{location}", (string)location["name"]);
                structures.Add(QuestStructure("AfterSelectLocation", "message", message, "location_id", locationId));
            }
            else if (met.Count == 0)
            {
                session["stamina"] = Math.Min(State.Int(rules["max_stamina"]), State.Int(session["stamina"]) + State.Int(rules["rest_stamina"]));
                message = ((string)rules["empty_location_message"]).Replace("{location}", (string)location["name"]);
                structures.Add(QuestStructure("AfterSelectLocation", "message", message, "location_id", locationId));
            }
            else
            {
                message = ((string)rules["visit_message"]).Replace("{location}", (string)location["name"]);
                structures.Add(QuestStructure("AfterSelectLocation", "message", message, "location_id", locationId));
                session["tension"] = Math.Min(State.Int(rules["max_tension"]), State.Int(session["tension"]) + State.Int(rules["event_tension"]) * met.Count);
                foreach (var characterId in met)
                {
                    QuestCount((Dictionary<string, object>)session["character_score_map"], characterId, State.Int(rules["event_score"]), State.Int(rules["max_character_score"]));
                    QuestCount((Dictionary<string, object>)session["character_event_count_map"], characterId, 1);
                    QuestCount((Dictionary<string, object>)session["character_love_pt_map"], characterId, State.Int(rules["event_love_pt"]));
                    var characterEvent = State.MasterRows("quest_character_events").First(e => e["character_id"].ToString() == characterId);
                    structures.Add(QuestStructure("CharacterEvent", "statements", characterEvent["statements"]));
                }
            }
            session["elapsed_turn_count"] = State.Int(session["elapsed_turn_count"]) + 1;
            session["updated_at"] = State.Now();
            session["phase"] = "after_location";
            QuestPlaceCharacters(stage);
            if (locationEvent != null)
            {
                structures.AddRange(QuestLocationEventStructures(locationEvent));
            }
            return QuestSessionReply(stage, false, structures);
        }

        static void QuestCount(Dictionary<string, object> map, string key, int add, int max = int.MaxValue)
        {
            object value;
            map[key] = Math.Min(max, (map.TryGetValue(key, out value) ? State.Int(value) : 0) + add);
        }

        /// <summary>
        /// The deck attacks the last mission: its power of the mission's kind (offense, defense, total), times
        /// the BP boost and the guts boost. The mission is won when the damage so far reaches its HP.
        /// </summary>
        Dictionary<string, object> QuestExecuteMission(Dictionary<string, object> stage, bool execute, int bpCost)
        {
            var session = QuestSession;
            var boosts = (Dictionary<string, object>)QuestRules["bp_boost_map"];
            if (!execute)
            {
                return Error("この依頼は断れません");
            }
            if (!boosts.ContainsKey(bpCost.ToString()) || QuestPoints("bp") < bpCost)
            {
                return Error("BPが不足しています");
            }
            SetQuestPoints("bp", QuestPoints("bp") - bpCost);
            session["bp_used"] = State.Int(session["bp_used"]) + bpCost;
            var mission = QuestLastMission(State.Int(stage["id"]));
            var battle = QuestBattleMission(stage);
            var deck = QuestViewDeck(FindById(State.PlayerRows("user_decks"), "deck_id", State.Int(session["deck_id"])));
            var cards = (List<object>)deck["view_cards"];
            var kind = new[] { "", "offense_power", "defense_power", "total_power" }[(State.Int(mission["deck_type_id"]) - 1) % 3 + 1];
            var powers = cards.Select(c => (int)(State.Int(((Dictionary<string, object>)c)[kind]) * Convert.ToDouble(boosts[bpCost.ToString()]) * QuestStaminaBoost())).ToList();
            var hp = State.Int(mission["hp"]);
            var before = hp - State.Int(session["damage"]);
            session["damage"] = Math.Min(hp, State.Int(session["damage"]) + powers.Sum());
            var after = hp - State.Int(session["damage"]);
            var succeeded = after == 0;
            var result = new Dictionary<string, object>
            {
                { "live2d", mission["character_id"].ToString() }, { "scene", succeeded ? "success" : "failed" }, { "motion", "" }, { "frame", 0 },
                { "before_hp", before }, { "after_hp", after },
                { "cards", cards }, { "card_id_ability_ids_map", cards.ToDictionary(c => ((Dictionary<string, object>)((Dictionary<string, object>)c)["card"])["id"].ToString(), c => (object)new List<object>()) },
                { "card_powers", powers }, { "skill_descriptions", cards.Select(c => (object)"").ToList() }, { "skills_executed", cards.Select(c => (object)false).ToList() },
                { "character_dress_map", cards.Select(c => ((Dictionary<string, object>)((Dictionary<string, object>)c)["card"])["character_id"].ToString()).Distinct().ToDictionary(id => id, id => (object)"default") },
                { "advantage_year_id", 0 }, { "advantage_year", "" }, { "advantage_ability_ids", new List<object>() }, { "advantage_abilities", new List<object>() },
                { "key_frames", new List<object>() },
            };
            var structures = new List<object> { QuestStructure("MissionAnimation", "battle_mission", battle, "mission_result", result) };
            if (succeeded)
            {
                structures.Add(QuestLastMissionResult(stage, true));
                session["finished"] = true;
                session["phase"] = "finished";
                var reply = QuestSessionReply(stage, false, structures);
                QuestSession = null;
                return reply;
            }
            session["phase"] = "lost";
            structures.AddRange(QuestLostStructures(stage));
            return QuestSessionReply(stage, false, structures);
        }

        List<object> QuestLostStructures(Dictionary<string, object> stage)
        {
            return new List<object> { QuestLastMissionResult(stage, false) };
        }

        /// <summary>Lost the last mission: retry (paid with the retry item or credit) returns to it; giving up ends the quest with part of the exp.</summary>
        Dictionary<string, object> QuestAnswerLost(Dictionary<string, object> stage, Request request)
        {
            var session = QuestSession;
            if (!BoolParam(request, "quest_parameters[retry]"))
            {
                var structures = new List<object> { QuestLastMissionResult(stage, false, true) };
                session["finished"] = true;
                var reply = QuestSessionReply(stage, false, structures);
                QuestSession = null;
                return reply;
            }
            var itemId = IntParam(request, "quest_parameters[item_id]") ?? 0;
            var itemAmount = IntParam(request, "quest_parameters[item_amount]") ?? 0;
            var credit = IntParam(request, "quest_parameters[credit_amount]") ?? 0;
            if (itemAmount > 0)
            {
                var userItem = FindById(State.PlayerRows("user_items"), "item_id", itemId);
                var item = FindById(State.MasterRows("items"), "id", itemId);
                if (userItem == null || item == null || (string)item["type"] != "retry" || State.Int(userItem["amount"]) < itemAmount)
                {
                    return Error("アイテムが足りません");
                }
                userItem["amount"] = State.Int(userItem["amount"]) - itemAmount;
                userItem["used_amount"] = State.Int(userItem["used_amount"]) + itemAmount;
            }
            else if (credit != State.Int(QuestRules["retry_credit"]) || credit > State.Int(State.Player["credit"]))
            {
                return Error((string)State.Settings["credit_name"] + "が足りません");
            }
            else
            {
                State.Player["credit"] = State.Int(State.Player["credit"]) - credit;
            }
            return QuestSessionReply(stage, false, QuestNextStructures(stage));
        }

        /// <summary>
        /// The result of the last mission. Won: the stage is cleared, tasks met now are completed, exp and card
        /// exp are given, the first clear's content and the drops go to the player. Given up: a part of the exp.
        /// </summary>
        Dictionary<string, object> QuestLastMissionResult(Dictionary<string, object> stage, bool succeeded, bool gaveUp = false)
        {
            var session = QuestSession;
            var mission = QuestLastMission(State.Int(stage["id"]));
            var deckCards = (List<object>)QuestViewDeck(FindById(State.PlayerRows("user_decks"), "deck_id", State.Int(session["deck_id"])))["view_cards"];
            var structure = QuestStructure("AfterLastMission",
                "succeeded", succeeded, "mission", mission, "damage", State.Int(session["damage"]),
                "cards", deckCards, "card_level_exp_map", QuestCardLevelExpMap(),
                "live2d_character_id", mission["character_id"].ToString(), "live2d_dress", mission["dress"], "live2d_motion", succeeded ? "joy" : "sad",
                "tension_bonus", succeeded ? State.Int(session["tension"]) / 10 : 0,
                "last_tension_message", QuestRules["last_tension_message"], "retry_confirm_message", QuestRules["retry_confirm_message"]);
            if (succeeded || gaveUp)
            {
                structure["quest_result"] = QuestResult(stage, succeeded, deckCards);
            }
            return structure;
        }

        Dictionary<string, object> QuestCardLevelExpMap()
        {
            // level → the total exp that leaves it; level 0 ends at 0, where level 1 starts (the client reads level - 1)
            return Enumerable.Range(0, 61).ToDictionary(l => l.ToString(), l => (object)CardExpToLeave(l));
        }

        Dictionary<string, object> QuestResult(Dictionary<string, object> stage, bool succeeded, List<object> deckCards)
        {
            var session = QuestSession;
            var stageId = State.Int(stage["id"]);
            var rate = succeeded ? 1.0 : Convert.ToDouble(QuestRules["failed_exp_rate"]);
            var previousLevel = State.Int(State.User["level"]);
            var previousExp = State.Int(State.User["exp"]);
            State.User["exp"] = previousExp + (int)(State.Int(stage["exp"]) * rate);
            var levels = State.MasterRows("user_levels");
            while (levels.Any(l => State.Int(l["level"]) == State.Int(State.User["level"]) + 1 && State.Int(l["total_exp"]) <= State.Int(State.User["exp"])))
            {
                State.User["level"] = State.Int(State.User["level"]) + 1;
            }
            var cardExp = (int)(State.Int(stage["card_exp"]) * rate);
            var cardDiffs = deckCards.Select(c =>
            {
                var userCard = (Dictionary<string, object>)((Dictionary<string, object>)c)["user_card"];
                var diff = new Dictionary<string, object>
                {
                    { "card", ((Dictionary<string, object>)c)["card"] }, { "type", "exp" },
                    { "previous_level", userCard["level"] }, { "previous_exp", userCard["exp"] }, { "previous_max_level", userCard["current_max_level"] },
                    { "previous_at", ((Dictionary<string, object>)c)["offense_power"] }, { "previous_df", ((Dictionary<string, object>)c)["defense_power"] },
                    { "previous_evolved", false }, { "previous_special", userCard["special"] }, { "previous_amount", userCard["count"] }, { "previous_limit_broken_count", 0 },
                };
                CardAddExp(userCard, cardExp);
                userCard["updated_at"] = State.Now();
                var now = CardViewBattle(userCard);
                diff["user_card"] = userCard;
                diff["new_at"] = now["offense_power"];
                diff["new_df"] = now["defense_power"];
                diff["new_evolved"] = false;
                diff["new_amount"] = userCard["count"];
                diff["new_limit_broken_count"] = 0;
                return (object)diff;
            }).ToList();
            var characterDiffs = ((Dictionary<string, object>)session["character_love_pt_map"]).Select(p =>
            {
                var userCharacter = FindById(State.PlayerRows("user_characters"), "character_id", int.Parse(p.Key));
                var before = State.Int(userCharacter["love_pt"]);
                userCharacter["love_pt"] = before + (succeeded ? State.Int(p.Value) : 0);
                return (object)new Dictionary<string, object>
                {
                    { "user_character", userCharacter }, { "character", FindById(State.MasterRows("characters"), "id", int.Parse(p.Key)) },
                    // the client's love level is the count of level-ups plus one; the map gives each level's first point total
                    { "previous_love_level", State.Int(userCharacter["love_level_upped_count"]) + 1 }, { "previous_total_love_pt", before },
                    { "love_level_pt_map", LoveLevels().ToDictionary(l => l["level"].ToString(), l => l["total_love_pt"]) },
                    { "view_contents", new List<object>() },
                };
            }).ToList();
            var result = new Dictionary<string, object>
            {
                {
                    "user_modification", new Dictionary<string, object>
                    {
                        { "card_diffs", cardDiffs }, { "character_diffs", characterDiffs }, { "unlocked_stories", new List<object>() },
                        { "previous_user_level", previousLevel }, { "previous_user_total_exp", previousExp }, { "current_user_total_exp", State.Int(State.User["exp"]) },
                        // level → the total exp at which the next level starts
                        { "user_level_exp_map", levels.ToDictionary(l => (State.Int(l["level"]) - 1).ToString(), l => l["total_exp"]) },
                    }
                },
                { "impression_pt", 0 }, { "first_clear", false }, { "cleared_now_task_ids", new List<object>() },
            };
            if (!succeeded)
            {
                return result;
            }
            var cleared = QuestClearedStage(stageId);
            result["first_clear"] = cleared == null;
            if (cleared == null)
            {
                cleared = new Dictionary<string, object>
                {
                    { "user_id", State.User["id"] }, { "quest_stage_id", stageId }, { "completed_task_ids", new List<object>() },
                    { "defeated_mission_ids", new List<object>() }, { "created_at", State.Now() },
                };
                State.AddPlayerRow("user_cleared_quest_stages", cleared);
                var firstClear = (Dictionary<string, object>)stage["first_clear_content_map"];
                QuestReceive(firstClear);
                result["first_clear_content"] = ViewContent(firstClear);
            }
            cleared["updated_at"] = State.Now();
            AddEventPoints(stage);
            var defeated = (List<object>)cleared["defeated_mission_ids"];
            if (!defeated.Select(State.Int).Contains(State.Int(QuestLastMission(stageId)["id"])))
            {
                defeated.Add(QuestLastMission(stageId)["id"]);
            }
            var completed = (List<object>)cleared["completed_task_ids"];
            var now = QuestStageTasks(stageId).Where(t => !completed.Select(State.Int).Contains(State.Int(t["id"])) && QuestTaskMet(t)).ToList();
            foreach (var task in now)
            {
                completed.Add(task["id"]);
                foreach (Dictionary<string, object> content in (List<object>)task["content_maps"])
                {
                    QuestReceive(content);
                }
            }
            // the stage's drops and the items picked up during the quest
            var drops = State.Rows(stage, "drop_content_maps").Concat(((List<object>)session["item_ids"]).Select(id => QuestMap("type", "item", "id", id, "amount", 1))).ToList();
            foreach (var drop in drops)
            {
                QuestReceive(drop);
            }
            result["user_cleared_quest_stage"] = cleared;
            result["tasks"] = QuestStageTasks(stageId).Select(t => (object)QuestViewTask(t)).ToList();
            result["cleared_now_task_ids"] = now.Select(t => t["id"]).ToList();
            result["drop_item_contents"] = drops.Select(d => (object)ViewContent(d)).ToList();
            result["tension_reward_contents"] = new List<object>();
            return result;
        }

        /// <summary>Task kinds: 1 clear the stage, 2 clear with tension at least condition_map.tension, 3 clear without BP.</summary>
        bool QuestTaskMet(Dictionary<string, object> task)
        {
            var session = QuestSession;
            switch (State.Int(task["type_id"]))
            {
                case 1: return true;
                case 2: return State.Int(session["tension"]) >= State.Int(((Dictionary<string, object>)task["condition_map"])["tension"]);
                case 3: return State.Int(session["bp_used"]) == 0;
                default: return false;
            }
        }

        /// <summary>Adds a content_map {type: item|credit, id, amount} to the player.</summary>
        void QuestReceive(Dictionary<string, object> content)
        {
            var amount = State.Int(content["amount"]);
            if ((string)content["type"] == "credit")
            {
                State.Player["credit"] = State.Int(State.Player["credit"]) + amount;
                return;
            }
            var id = State.Int(content["id"]);
            var userItem = FindById(State.PlayerRows("user_items"), "item_id", id);
            if (userItem == null)
            {
                userItem = new Dictionary<string, object>
                {
                    { "user_id", State.User["id"] }, { "item_id", id }, { "amount", 0 }, { "used_amount", 0 },
                    { "expire_at", FindById(State.MasterRows("items"), "id", id)["expired_at"] }, { "created_at", State.Now() },
                };
                State.AddPlayerRow("user_items", userItem);
            }
            userItem["amount"] = State.Int(userItem["amount"]) + amount;
            userItem["updated_at"] = State.Now();
        }

        /// <summary>A structure of the given class, with the session status the client shows beside it.</summary>
        Dictionary<string, object> QuestStructure(string type, params object[] pairs)
        {
            var structure = QuestMap(pairs);
            structure["type"] = StructureNamespace + type;
            var session = QuestSession;
            structure["view_session_status"] = new Dictionary<string, object>
            {
                { "luck", session["luck"] }, { "tension", session["tension"] }, { "stamina", session["stamina"] },
                { "item_ids", session["item_ids"] }, { "item_image_assets", ((List<object>)session["item_ids"]).Select(id => (object)QuestItemImageAsset(id)).ToList() },
            };
            return structure;
        }

        /// <summary>The session reply: the stage's data on a first reply (create/resume), the session, its structures.</summary>
        Dictionary<string, object> QuestSessionReply(Dictionary<string, object> stage, bool first, List<object> structures)
        {
            var session = QuestSession;
            var reply = new Dictionary<string, object>
            {
                { "structures", structures },
                { "finished", (bool)session["finished"] },
                { "session", session.Where(p => p.Key != "phase" && p.Key != "damage" && p.Key != "bp_used").ToDictionary(p => p.Key, p => p.Value) },
                { "remaining_turn_count", Math.Max(0, QuestRemainingTurns(stage) - 1) },
                { "max_stamina", QuestRules["max_stamina"] },
                { "max_tension", QuestRules["max_tension"] },
                { "max_character_score", QuestRules["max_character_score"] },
            };
            if (first)
            {
                var stageId = State.Int(stage["id"]);
                var characterIds = ((List<object>)stage["character_ids"]).Select(State.Int).ToList();
                var locationIds = ((List<object>)stage["location_ids"]).Select(State.Int).ToList();
                reply["quest"] = FindById(State.MasterRows("quests"), "id", State.Int(stage["quest_id"]));
                reply["stage"] = stage;
                reply["tasks"] = QuestStageTasks(stageId).Select(t => (object)QuestViewTask(t)).ToList();
                reply["characters"] = State.MasterRows("characters").Where(c => characterIds.Contains(State.Int(c["id"]))).ToList();
                reply["locations"] = State.MasterRows("quest_locations").Where(l => locationIds.Contains(State.Int(l["id"]))).ToList();
            }
            return reply;
        }
    }
}
