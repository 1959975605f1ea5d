// Stand-in of the game's server: the tutorial (server-api.md §3 Tutorials). The client never moves the tutorial
// on itself: each reply here (and each tutorial path of the other areas, through AdvanceTutorial) moves
// user.current_tutorial_id to the step at which the client's next branch runs, and screens are handed over
// with app_status_code 2000 (the controller's namespace-qualified name and its parameters). The steps, the
// screens and the new player's values are the table "tutorial" of Data/master.tutorials.json.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public sealed partial class Server
    {
        Dictionary<string, object> Tutorial { get { return (Dictionary<string, object>)State.Master["tutorial"]; } }

        /// <summary>Back at the tutorial's start as a new player: the tutorial progress, the favourite and the rooms cleared.</summary>
        [Route("tutorials/reset")]
        Dictionary<string, object> ResetTutorial(Request request)
        {
            foreach (var value in (Dictionary<string, object>)Tutorial["new_user"])
            {
                State.User[value.Key] = value.Value;
            }
            foreach (var value in (Dictionary<string, object>)Tutorial["new_player"])
            {
                State.Player[value.Key] = value.Value is List<object> rows ? new List<object>(rows) : value.Value;
            }
            QuestSession = null;
            return new Dictionary<string, object>();
        }

        /// <summary>The title's Start: the screen of the step the player stands at.</summary>
        [Route("tutorials")]
        Dictionary<string, object> TutorialIndex(Request request)
        {
            return TutorialScreen();
        }

        /// <summary>The opening movie has ended: on to the tutorial quest.</summary>
        [Route("tutorials/set_param_for_end_movie")]
        Dictionary<string, object> TutorialEndMovie(Request request)
        {
            AdvanceTutorial(request.Path);
            return TutorialScreen();
        }

        /// <summary>The tutorial quest: the tutorial's own stage by the quest rules, with the player's deck and no AP paid.</summary>
        [Route("tutorials/create_session")]
        Dictionary<string, object> CreateTutorialSession(Request request)
        {
            var st = QuestPoints("st");
            var stage = new Dictionary<string, object> { { "stage_id", ((Dictionary<string, object>)Tutorial["quest_stage"])["id"] }, { "deck_id", State.User["favorite_deck_id"] } };
            var reply = WithTutorialQuest(() => CreateQuestSession(new Request("quests/create_session", request.Method, stage, request.ClientId, request.Ck, request.Version)));
            SetQuestPoints("st", st);
            if (QuestSession != null)
            {
                // the tutorial's turns are its own: the stage's location events (Endpoints.QuestEvents.cs) wait for the quest proper
                QuestSession["done_location_event_ids"] = State.MasterRows("quest_location_events").Select(e => e["id"]).ToList();
            }
            return reply;
        }

        [Route("tutorials/resume_session")]
        Dictionary<string, object> ResumeTutorialSession(Request request)
        {
            return TutorialItemImages(WithTutorialQuest(() => ResumeQuestSession(request)));
        }

        /// <summary>The header shows each item found so far with its image: one image asset per item id.</summary>
        static Dictionary<string, object> TutorialItemImages(Dictionary<string, object> reply)
        {
            foreach (Dictionary<string, object> structure in (List<object>)reply["structures"])
            {
                var status = (Dictionary<string, object>)structure["view_session_status"];
                status["item_image_assets"] = ((List<object>)status["item_ids"])
                    .Select(id => (object)QuestAsset("image/item/ticket/no_frame/content/" + id + ".png.unity3d")).ToList();
            }
            return reply;
        }

        /// <summary>
        /// The quest rules answer; on the first turn the player also finds the tutorial's item (kept with the
        /// session, given on the clear), and once the quest is over the tutorial moves on.
        /// </summary>
        [Route("tutorials/update_session")]
        Dictionary<string, object> UpdateTutorialSession(Request request)
        {
            var session = QuestSession;
            var firstTurn = session != null && State.Int(session["elapsed_turn_count"]) == 0 && request.Params.ContainsKey("quest_parameters[location_id]");
            var reply = WithTutorialQuest(() => UpdateQuestSession(request));
            if (reply.ContainsKey("app_status_code"))
            {
                return reply;
            }
            var itemId = State.Int(Tutorial["quest_item_id"]);
            if (firstTurn)
            {
                ((List<object>)session["item_ids"]).Add(itemId);
                var item = QuestStructure("GetItemAnimation", "item_id", itemId,
                    "item_image_asset", QuestAsset("image/item/ticket/no_frame/content/" + itemId + ".png.unity3d"));
                ((List<object>)reply["structures"]).Insert(1, item);
            }
            if (QuestSession == null)
            {
                if (((List<object>)session["item_ids"]).Count > 0)
                {
                    QuestReceive(new Dictionary<string, object> { { "type", "item" }, { "id", itemId }, { "amount", ((List<object>)session["item_ids"]).Count } });
                }
                // the tutorial quest's impression points, spent on the favourite's love level at home
                var impressionPt = State.Int(Tutorial["quest_impression_pt"]);
                State.Player["impression_pt"] = State.Int(State.Player["impression_pt"]) + impressionPt;
                foreach (Dictionary<string, object> structure in (List<object>)reply["structures"])
                {
                    if (structure.ContainsKey("quest_result"))
                    {
                        ((Dictionary<string, object>)structure["quest_result"])["impression_pt"] = impressionPt;
                    }
                }
                AdvanceTutorial("quest_cleared");
            }
            return TutorialItemImages(reply);
        }

        /// <summary>The home screen; the login bonus waits until the tutorial is over.</summary>
        [Route("tutorials/my_page")]
        Dictionary<string, object> TutorialMyPage(Request request)
        {
            var parameters = request.Params.Where(p => p.Key != "check_login_bonus").ToDictionary(p => p.Key, p => p.Value);
            var reply = MyPage(new Request(request.Path, request.Method, parameters, request.ClientId, request.Ck, request.Version));
            if (!reply.ContainsKey("app_status_code"))
            {
                // the favourite's words before and after the player first touches her (the nickname comes between)
                var template = (Dictionary<string, object>)reply["message"];
                var touch = (Dictionary<string, object>)Tutorial["touch_messages"];
                foreach (var key in new[] { "before", "after" })
                {
                    reply[key + "_messages"] = State.Rows(touch, key).Select(row => (object)new Dictionary<string, object>(template) { ["id"] = row["id"], ["text"] = row["text"] }).ToList();
                }
            }
            return reply;
        }

        [Route("tutorials/update_nickname")]
        Dictionary<string, object> TutorialUpdateNickname(Request request)
        {
            return UpdateNickname(request);
        }

        /// <summary>The gachas with the tutorial's own (the tutorial cost: free, ten at once).</summary>
        [Route("tutorials/get_gacha_list")]
        Dictionary<string, object> TutorialGachas(Request request)
        {
            return WithTutorialRows(() => Gachas(request), "gachas", "gacha");
        }

        [Route("tutorials/execute_gacha")]
        Dictionary<string, object> TutorialExecuteGacha(Request request)
        {
            return WithTutorialRows(() => ExecuteGacha(request), "gachas", "gacha");
        }

        /// <summary>The quest rules, with the tutorial quest's stage and its last mission among the master's for this one request.</summary>
        Dictionary<string, object> WithTutorialQuest(Func<Dictionary<string, object>> rules)
        {
            return WithTutorialRows(() => WithTutorialRows(rules, "quest_missions", "quest_mission"), "quest_stages", "quest_stage");
        }

        /// <summary>The rules, with the tutorial's own row (e.g. its gacha) in a master table for this one request.</summary>
        Dictionary<string, object> WithTutorialRows(Func<Dictionary<string, object>> rules, string table, string key)
        {
            var rows = (List<object>)State.Master[table];
            var row = Tutorial[key];
            rows.Add(row);
            try
            {
                return rules();
            }
            finally
            {
                rows.Remove(row);
            }
        }

        /// <summary>The favourite's love story (the tutorial's script, told by the favourite).</summary>
        [Route("tutorials/get_love_story")]
        Dictionary<string, object> TutorialLoveStory(Request request)
        {
            var story = (Dictionary<string, object>)Tutorial["love_story"];
            var favorite = FindById(State.MasterRows("characters"), "id", State.Int(State.Player["favorite_character_id"]));
            if (favorite == null)
            {
                return Error("お気に入り生徒が選ばれていません");
            }
            var script = ((List<object>)story["script"]).Select(command =>
            {
                var copy = new Dictionary<string, object>((Dictionary<string, object>)command);
                foreach (var key in copy.Keys.ToList())
                {
                    if (copy[key] is string text)
                    {
                        copy[key] = text.Replace("{character_id}", favorite["id"].ToString()).Replace("{name}", (string)favorite["name"]);
                    }
                }
                return (object)copy;
            }).ToList();
            return new Dictionary<string, object>
            {
                { "story_json", System.Text.Json.JsonSerializer.Serialize(script, new System.Text.Json.JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }) },
                { "story_title", ((string)story["title"]).Replace("{name}", (string)favorite["name"]) },
                { "story_sub_title", story["sub_title"] },
                { "writer_name", story["writer_name"] },
            };
        }

        /// <summary>
        /// After a successful reply to a tutorial path: current_tutorial_id moves on to the path's step (never
        /// back); the step "finished" ends the tutorial (game_status finished).
        /// </summary>
        void AdvanceTutorial(string path)
        {
            object step;
            if (!State.Master.ContainsKey("tutorial") || !((Dictionary<string, object>)Tutorial["advances"]).TryGetValue(path, out step))
            {
                return;
            }
            if (step is string)
            {
                State.User["game_status"] = Tutorial["finished_game_status"];
                return;
            }
            State.User["current_tutorial_id"] = Math.Max(State.Int(State.User["current_tutorial_id"]), State.Int(step));
        }

        /// <summary>2000: the client replaces its screen with the one of the last step at or below the player's.</summary>
        Dictionary<string, object> TutorialScreen()
        {
            var id = State.Int(State.User["current_tutorial_id"]);
            var screen = State.Rows(Tutorial, "screens").Last(s => State.Int(s["from_id"]) <= id);
            return new Dictionary<string, object>
            {
                { "app_status_code", 2000 },
                { "app_controller_name", screen["controller"] },
                { "app_controller_params", screen["params"] },
                { "user", State.User },
                { "user_credit", State.Int(State.Player["credit"]) },
                { "user_max_st", State.Int(State.Player["max_st"]) },
            };
        }
    }
}
