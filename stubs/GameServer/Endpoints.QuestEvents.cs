// Stand-in of the game's server: the quest session's location events other than meeting characters (a choice
// of action, a risky event, an item pick-up, a simple animation, a script with a choice and a touch), the retry
// items of a lost mission, and the debug quest-event sample (server-api.md §3 Quests, Items, Debug).
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public sealed partial class Server
    {
        /// <summary>Names the player sees for the session's status values.</summary>
        static readonly Dictionary<string, string> QuestStatusLabels = new Dictionary<string, string>
        {
            { "tension", "テンション" }, { "stamina", "ガッツ" }, { "luck", "評判" },
        };

        static Dictionary<string, object> QuestMapOf(Dictionary<string, object> row, string key)
        {
            return (Dictionary<string, object>)row[key];
        }

        static string QuestParam(Request request, string key)
        {
            object value;
            return request.Params.TryGetValue("quest_parameters[" + key + "]", out value) && value != null ? value.ToString() : null;
        }

        static Dictionary<string, object> QuestTalk(string speaker, string text)
        {
            return QuestMap("command", "talk", "speaker", speaker, "text", text, "balloon", "default", "slide", "none");
        }

        /// <summary>The stage's next event at this location that the session has not played yet, or null.</summary>
        Dictionary<string, object> QuestLocationEvent(Dictionary<string, object> stage, int locationId)
        {
            object done;
            var doneIds = QuestSession.TryGetValue("done_location_event_ids", out done) ? ((List<object>)done).Select(State.Int).ToList() : new List<int>();
            return State.MasterRows("quest_location_events").FirstOrDefault(e => State.Int(e["stage_id"]) == State.Int(stage["id"])
                && State.Int(e["location_id"]) == locationId && !doneIds.Contains(State.Int(e["id"])));
        }

        /// <summary>The event's structures; one that waits for the player's answer leaves the session at phase location_event.</summary>
        List<object> QuestLocationEventStructures(Dictionary<string, object> locationEvent)
        {
            var session = QuestSession;
            if (!session.ContainsKey("done_location_event_ids"))
            {
                session["done_location_event_ids"] = new List<object>();
            }
            var done = (List<object>)session["done_location_event_ids"];
            if (!done.Contains(locationEvent["id"]))
            {
                done.Add(locationEvent["id"]);
            }
            session["location_event_id"] = locationEvent["id"];
            switch ((string)locationEvent["type"])
            {
                case "select_action":
                    session["phase"] = "location_event";
                    return new List<object>
                    {
                        QuestStructure("BeforeSelectAction", "message", locationEvent["message"],
                            "selections", State.Rows(locationEvent, "actions").ToDictionary(a => a["id"].ToString(), a => a["text"])),
                    };
                case "risky_event":
                    session["phase"] = "location_event";
                    return new List<object> { QuestStructure("BeforeConfirmRiskyEvent", "statements", locationEvent["statements"], "selections", locationEvent["selections"]) };
                case "run_script":
                    session["phase"] = "location_event";
                    session["script_step"] = "select";
                    var script = FindById(State.MasterRows("quest_script_events"), "id", State.Int(locationEvent["script_event_id"]));
                    return new List<object> { QuestStructure("RunScript", "statements", script["statements"]) };
                default:
                    // simple_animation: the animation plays, then what it changed is told; nothing to answer
                    var structures = new List<object> { QuestStructure("SimpleAnimation", "asset", locationEvent["asset"], "prefab", locationEvent["prefab"], "motion", locationEvent["motion"]) };
                    structures.Add(QuestStatusEvent((string)locationEvent["message"], QuestMapOf(locationEvent, "status")));
                    return structures;
            }
        }

        /// <summary>Adds the changes to the session (each kept within 0 and its max) and tells them: a talk line, then the rises as status effects.</summary>
        Dictionary<string, object> QuestStatusEvent(string message, Dictionary<string, object> changes, Dictionary<string, object> scores = null)
        {
            var session = QuestSession;
            var rules = QuestRules;
            var statements = new List<object> { QuestTalk("", message) };
            var rises = new Dictionary<string, object>();
            foreach (var change in changes)
            {
                var amount = State.Int(change.Value);
                object max;
                var limit = rules.TryGetValue("max_" + change.Key, out max) ? State.Int(max) : int.MaxValue;
                session[change.Key] = Math.Max(0, Math.Min(limit, State.Int(session[change.Key]) + amount));
                if (amount > 0)
                {
                    rises[QuestStatusLabels[change.Key]] = amount;
                }
                else if (amount < 0)
                {
                    statements.Add(QuestTalk("", QuestStatusLabels[change.Key] + "が" + (-amount) + "下がった…"));
                }
            }
            if (scores != null && scores.Count > 0)
            {
                foreach (var score in scores)
                {
                    QuestCount((Dictionary<string, object>)session["character_score_map"], score.Key, State.Int(score.Value), State.Int(rules["max_character_score"]));
                }
                rises["character_score"] = scores;
            }
            if (rises.Count > 0)
            {
                statements.Add(QuestMap("command", "modify_status", "status_diff_map", rises));
            }
            session["updated_at"] = State.Now();
            return QuestStructure("CharacterEvent", "statements", statements);
        }

        /// <summary>The player's answer to the location event the session waits at; its reply leaves the session after the location.</summary>
        Dictionary<string, object> QuestAnswerLocationEvent(Dictionary<string, object> stage, Request request)
        {
            var session = QuestSession;
            var locationEvent = FindById(State.MasterRows("quest_location_events"), "id", State.Int(session["location_event_id"]));
            var structures = new List<object>();
            switch ((string)locationEvent["type"])
            {
                case "select_action":
                    var action = State.Rows(locationEvent, "actions").FirstOrDefault(a => a["id"].ToString() == QuestParam(request, "action_id"));
                    if (action == null)
                    {
                        return Error("その行動は選べません");
                    }
                    if (State.Int(action.ContainsKey("item_id") ? action["item_id"] : 0) > 0)
                    {
                        structures.Add(QuestPickUpItem(State.Int(action["item_id"])));
                    }
                    structures.Add(QuestStatusEvent((string)action["message"], QuestMapOf(action, "status")));
                    break;
                case "risky_event":
                    var selection = QuestParam(request, "selection_id");
                    if (selection == null || !QuestMapOf(locationEvent, "selections").ContainsKey(selection))
                    {
                        return Error("その選択肢はありません");
                    }
                    if (selection != (string)locationEvent["risk_selection"])
                    {
                        structures.Add(QuestStatusEvent((string)locationEvent["refuse_message"], QuestMapOf(locationEvent, "refuse_status")));
                        break;
                    }
                    // the risk pays off when the session's tension and luck together reach what the event needs
                    var succeeded = State.Int(session["tension"]) + State.Int(session["luck"]) >= State.Int(locationEvent["needed_tension"]);
                    var characters = ((List<object>)stage["character_ids"]).Select(c => c.ToString()).ToList();
                    structures.Add(QuestStructure("RiskyEventAnimation", "succeeded", succeeded,
                        "center_character_id", characters[0], "left_character_id", characters[1 % characters.Count], "right_character_id", characters[characters.Count - 1],
                        "center_character_dress", "default", "left_character_dress", "default", "right_character_dress", "default"));
                    structures.Add(succeeded
                        ? QuestStatusEvent((string)locationEvent["success_message"], QuestMapOf(locationEvent, "success_status"))
                        : QuestStatusEvent((string)locationEvent["failure_message"], QuestMapOf(locationEvent, "failure_status")));
                    break;
                default:
                    var script = FindById(State.MasterRows("quest_script_events"), "id", State.Int(locationEvent["script_event_id"]));
                    if ((string)session["script_step"] == "select")
                    {
                        Dictionary<string, object> result;
                        var key = QuestParam(request, "selection");
                        if (key == null || !QuestMapOf(script, "results").ContainsKey(key))
                        {
                            return Error("その選択肢はありません");
                        }
                        result = (Dictionary<string, object>)QuestMapOf(script, "results")[key];
                        var characterId = script["character_id"].ToString();
                        structures.Add(QuestStatusEvent((string)result["text"], new Dictionary<string, object>(),
                            State.Int(result["score"]) > 0 ? QuestMap(characterId, result["score"]) : null));
                        var touch = FindById(State.MasterRows("quest_touch_events"), "id", State.Int(result["touch_event_id"]));
                        if (touch != null)
                        {
                            session["script_step"] = "touch";
                            session["touch_event_id"] = touch["id"];
                            structures.Add(QuestStructure("RunScript", "statements", touch["statements"]));
                            return QuestSessionReply(stage, false, structures);
                        }
                        break;
                    }
                    var touchEvent = FindById(State.MasterRows("quest_touch_events"), "id", State.Int(session["touch_event_id"]));
                    var reaction = QuestTouchReaction(touchEvent, QuestParam(request, "touched_part"));
                    if (reaction == null)
                    {
                        return Error("そこには触れられません");
                    }
                    QuestCount((Dictionary<string, object>)session["touch_event_count_map"], touchEvent["id"].ToString(), 1);
                    structures.Add(reaction);
                    break;
            }
            session["phase"] = "after_location";
            return QuestSessionReply(stage, false, structures);
        }

        /// <summary>The character's reaction to the part touched, with the trust it gives; null for a part the event does not take.</summary>
        Dictionary<string, object> QuestTouchReaction(Dictionary<string, object> touchEvent, string part)
        {
            var reactions = QuestMapOf(touchEvent, "reactions");
            if (part == null || !reactions.ContainsKey(part))
            {
                return null;
            }
            var reaction = (Dictionary<string, object>)reactions[part];
            var score = State.Int(reaction["score"]);
            return QuestStatusEvent((string)reaction["text"], new Dictionary<string, object>(),
                score > 0 ? QuestMap(touchEvent["character_id"].ToString(), score) : null);
        }

        /// <summary>An item found mid-quest: the session holds it until the clear, when it goes to the player with the drops.</summary>
        Dictionary<string, object> QuestPickUpItem(int itemId)
        {
            ((List<object>)QuestSession["item_ids"]).Add(itemId);
            return QuestStructure("GetItemAnimation", "item_id", itemId, "item_image_asset", QuestItemImageAsset(itemId));
        }

        static Dictionary<string, object> QuestItemImageAsset(object itemId)
        {
            return QuestAsset("image/item/ticket/no_frame/content/" + itemId + ".png.unity3d");
        }

        /// <summary>The waiting event's structures again (a resumed session), as the step it waits at.</summary>
        List<object> QuestPendingEventStructures()
        {
            var session = QuestSession;
            var locationEvent = FindById(State.MasterRows("quest_location_events"), "id", State.Int(session["location_event_id"]));
            if ((string)locationEvent["type"] == "run_script" && (string)session["script_step"] == "touch")
            {
                return new List<object> { QuestStructure("RunScript", "statements", FindById(State.MasterRows("quest_touch_events"), "id", State.Int(session["touch_event_id"]))["statements"]) };
            }
            return QuestLocationEventStructures(locationEvent);
        }

        /// <summary>A main stage always; an event's stage (event_chapter_id = the event's story chapter) while that event runs.</summary>
        bool QuestStageInSeason(Dictionary<string, object> stage)
        {
            var chapter = State.Int(stage["event_chapter_id"]);
            return chapter == 0 || State.MasterRows("events").Any(e => State.Int(e["story_chapter_id"]) == chapter && Active(e, DateTime.Now));
        }

        // ---- retry items ----

        /// <summary>The player's retry items (one retries once) and the credit offer.</summary>
        [Route("items/get_retry_mission_items")]
        Dictionary<string, object> GetRetryMissionItems(Request request)
        {
            var userItems = State.PlayerRows("user_items").Where(u => State.Int(u["amount"]) > 0).ToList();
            var items = State.MasterRows("items").Where(i => (string)i["type"] == "retry" && FindById(userItems, "item_id", State.Int(i["id"])) != null).ToList();
            return new Dictionary<string, object>
            {
                { "items", items },
                { "user_items", userItems.Where(u => items.Any(i => State.Int(i["id"]) == State.Int(u["item_id"]))).ToList() },
                { "item_max_usable_amount_map", items.ToDictionary(i => i["id"].ToString(), i => (object)1) },
                { "usable_credit_amounts", new List<object> { QuestRules["retry_credit"] } },
                { "credit_description", QuestRules["retry_credit_description"] },
            };
        }

        // ---- the debug quest-event sample ----

        [Route("debug/quests/character_events")]
        Dictionary<string, object> DebugQuestCharacterEvents(Request request)
        {
            return QuestMap("quest_character_events", State.MasterRows("quest_script_events").ToDictionary(e => e["id"].ToString(), e => e["name"]));
        }

        [Route("debug/quests/touch_events")]
        Dictionary<string, object> DebugQuestTouchEvents(Request request)
        {
            return QuestMap("quest_touch_events", State.MasterRows("quest_touch_events").ToDictionary(e => e["id"].ToString(), e => e["name"]));
        }

        [Route("debug/quests/start_character_event")]
        Dictionary<string, object> DebugStartCharacterEvent(Request request)
        {
            var script = FindById(State.MasterRows("quest_script_events"), "id", IntParam(request, "character_event_id") ?? 0);
            return script == null ? Error("no such character event") : QuestDebugReply(true, () => new List<object> { QuestStructure("CharacterEvent", "statements", script["statements"]) });
        }

        [Route("debug/quests/start_touch_event")]
        Dictionary<string, object> DebugStartTouchEvent(Request request)
        {
            var touch = FindById(State.MasterRows("quest_touch_events"), "id", IntParam(request, "touch_event_id") ?? 0);
            return touch == null ? Error("no such touch event") : QuestDebugReply(true, () => new List<object> { QuestStructure("CharacterEvent", "statements", touch["statements"]) });
        }

        [Route("debug/quests/update_character_event")]
        Dictionary<string, object> DebugUpdateCharacterEvent(Request request)
        {
            var script = FindById(State.MasterRows("quest_script_events"), "id", IntParam(request, "character_event_id") ?? 0);
            object key = null;
            var results = script == null ? null : QuestMapOf(script, "results");
            if (results == null || !request.Params.TryGetValue("selection_key", out key) || key == null || !results.ContainsKey(key.ToString()))
            {
                return Error("no such selection");
            }
            var result = (Dictionary<string, object>)results[key.ToString()];
            return QuestDebugReply(false, () => new List<object> { QuestStatusEvent((string)result["text"], new Dictionary<string, object>(),
                State.Int(result["score"]) > 0 ? QuestMap(script["character_id"].ToString(), result["score"]) : null) });
        }

        [Route("debug/quests/update_touch_event")]
        Dictionary<string, object> DebugUpdateTouchEvent(Request request)
        {
            var touch = FindById(State.MasterRows("quest_touch_events"), "id", IntParam(request, "touch_event_id") ?? 0);
            object part;
            request.Params.TryGetValue("touched_part", out part);
            Dictionary<string, object> reply = null;
            if (touch != null)
            {
                reply = QuestDebugReply(false, () =>
                {
                    var reaction = QuestTouchReaction(touch, part == null ? null : part.ToString());
                    return reaction == null ? null : new List<object> { reaction };
                });
            }
            return reply ?? Error("no such touch part");
        }

        /// <summary>
        /// A one-event session on the first stage, answered as a session reply and already finished (the quest ends
        /// after the event); the player's own session is kept as it was.
        /// </summary>
        Dictionary<string, object> QuestDebugReply(bool first, Func<List<object>> structures)
        {
            var saved = QuestSession;
            var stage = State.MasterRows("quest_stages").First();
            var rules = QuestRules;
            var characters = (List<object>)stage["character_ids"];
            QuestSession = new Dictionary<string, object>
            {
                { "user_id", State.User["id"] }, { "stage_id", stage["id"] }, { "deck_id", State.PlayerRows("user_decks").First()["deck_id"] },
                { "tension", State.Int(rules["start_tension"]) }, { "luck", State.Int(rules["start_luck"]) }, { "stamina", State.Int(rules["start_stamina"]) },
                { "favorite_character_id", State.Int(State.Player["favorite_character_id"]) },
                { "current_location_id", ((List<object>)stage["location_ids"])[0] }, { "elapsed_turn_count", 0 }, { "finished", true },
                { "character_score_map", characters.ToDictionary(c => c.ToString(), c => (object)0) },
                { "location_count_map", new Dictionary<string, object>() }, { "character_event_count_map", new Dictionary<string, object>() },
                { "touch_event_count_map", new Dictionary<string, object>() }, { "character_location_map", new Dictionary<string, object>() },
                { "mission_defeated_count_map", new Dictionary<string, object>() }, { "extended_turn_count", 0 },
                { "character_love_pt_map", new Dictionary<string, object>() }, { "random_mission_encountered_turn", 0 },
                { "item_ids", new List<object>() }, { "created_at", State.Now() }, { "updated_at", State.Now() },
                { "phase", "debug" }, { "damage", 0 }, { "bp_used", 0 },
            };
            try
            {
                var list = structures();
                return list == null ? null : QuestSessionReply(stage, first, list);
            }
            finally
            {
                QuestSession = saved;
            }
        }
    }
}
