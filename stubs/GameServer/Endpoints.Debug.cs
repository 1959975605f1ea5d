// Stand-in of the game's server: the debug endpoints (reset, tutorial skip, add data, story files), computed
// from State and master.debug.json (the story files by path, the finished tutorial state, the sample chat's user).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace GameServer
{
    public sealed partial class Server
    {
        Dictionary<string, object> DebugSettings { get { return (Dictionary<string, object>)State.Master["debug_settings"]; } }

        /// <summary>The chat sample's fixed partner may be talked to like a friend.</summary>
        bool DebugChatUser(string userId)
        {
            return ((List<object>)DebugSettings["chat_user_ids"]).Contains(userId);
        }

        /// <summary>The player's state and the master tables back to their seed files.</summary>
        [Route("debug/lists/reset")]
        Dictionary<string, object> DebugReset(Request request)
        {
            foreach (var pair in new[] { (State.Player, "player"), (State.Master, "master") })
            {
                var seed = State.ReadMaps(State.DataDir, pair.Item2);
                pair.Item1.Clear();
                foreach (var table in seed)
                {
                    pair.Item1[table.Key] = table.Value;
                }
            }
            return new Dictionary<string, object>();
        }

        /// <summary>
        /// The tutorial finished: the user's game status and tutorial id as the finished tutorial leaves them, and where no
        /// favourite is chosen yet, the seed's favourite registered as the tutorial registers it (its room included).
        /// </summary>
        [Route("debug/lists/skip")]
        Dictionary<string, object> DebugSkipTutorial(Request request)
        {
            var finished = (Dictionary<string, object>)DebugSettings["tutorial_finished"];
            if (State.Int(State.Player["favorite_character_id"]) == 0)
            {
                var favorite = new Dictionary<string, object> { { "character_id", finished["favorite_character_id"] } };
                UpdateRoomCharacter(new Request("tutorials/register_favorite_character", request.Method, favorite, request.ClientId, request.Ck, request.Version));
            }
            State.User["game_status"] = finished["game_status"];
            State.User["current_tutorial_id"] = finished["current_tutorial_id"];
            State.User["updated_at"] = State.Now();
            return new Dictionary<string, object>();
        }

        /// <summary>
        /// Each non-empty field adds to the player: the story unlocked, credit, impression pt, card exp pt,
        /// gacha pt, one ticket of the gacha, one of the item, one copy of the card. Nothing is added if a
        /// field is not a number or names nothing.
        /// </summary>
        [Route("debug/lists/add_data")]
        Dictionary<string, object> DebugAddData(Request request)
        {
            var fields = new[] { "story_id", "daia_amount", "impression_pt", "card_exp_pt", "gacha_pt", "gacha_id", "item_id", "card_id" };
            var values = new Dictionary<string, int>();
            foreach (var field in fields)
            {
                object value;
                if (!request.Params.TryGetValue(field, out value) || value == null || value.ToString() == "")
                {
                    continue;
                }
                int number;
                if (!int.TryParse(value.ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
                {
                    return Error(field + " is not a number: " + value);
                }
                values[field] = number;
            }
            foreach (var master in new[] { ("story_id", "stories"), ("gacha_id", "gachas"), ("item_id", "items"), ("card_id", "cards") })
            {
                if (values.ContainsKey(master.Item1) && FindById(State.MasterRows(master.Item2), "id", values[master.Item1]) == null)
                {
                    return Error("no " + master.Item2 + " row with id " + values[master.Item1]);
                }
            }

            int amount;
            if (values.TryGetValue("story_id", out amount))
            {
                var unlocked = (List<object>)State.Player["unlocked_story_ids"];
                if (!unlocked.Select(State.Int).Contains(amount))
                {
                    unlocked.Add(amount);
                }
            }
            if (values.TryGetValue("daia_amount", out amount))
            {
                State.Player["credit"] = State.Int(State.Player["credit"]) + amount;
            }
            if (values.TryGetValue("impression_pt", out amount))
            {
                State.Player["impression_pt"] = State.Int(State.Player["impression_pt"]) + amount;
            }
            if (values.TryGetValue("card_exp_pt", out amount))
            {
                State.User["card_exp_pt"] = State.Int(State.User["card_exp_pt"]) + amount;
            }
            if (values.TryGetValue("gacha_pt", out amount))
            {
                State.User["gacha_pt"] = State.Int(State.User["gacha_pt"]) + amount;
            }
            if (values.TryGetValue("gacha_id", out amount))
            {
                var ticket = GachaTicket(amount);
                if (ticket == null)
                {
                    ticket = new Dictionary<string, object> { { "user_id", State.User["id"] }, { "gacha_id", amount }, { "amount", 0 }, { "created_at", State.Now() } };
                    State.AddPlayerRow("user_gacha_tickets", ticket);
                }
                ticket["amount"] = State.Int(ticket["amount"]) + 1;
                ticket["updated_at"] = State.Now();
            }
            if (values.TryGetValue("item_id", out amount))
            {
                GiveContent(new Dictionary<string, object> { { "type", "item" }, { "id", amount }, { "amount", 1 } });
            }
            if (values.TryGetValue("card_id", out amount))
            {
                GiveCard(CardMaster(amount), 1, "debug");
            }
            return new Dictionary<string, object>();
        }

        Dictionary<string, object> DebugStoryFile(string path)
        {
            return State.MasterRows("debug_story_files").FirstOrDefault(f => (string)f["path"] == path);
        }

        /// <summary>The story files' paths (folder/name.json).</summary>
        [Route("debug/stories")]
        Dictionary<string, object> DebugStories(Request request)
        {
            return new Dictionary<string, object> { { "story_file_paths", State.MasterRows("debug_story_files").Select(f => f["path"]).ToList() } };
        }

        /// <summary>One story file's commands as the JSON text a story script is.</summary>
        [Route("debug/stories/get_story")]
        Dictionary<string, object> DebugGetStory(Request request)
        {
            object path;
            request.Params.TryGetValue("story_file_path", out path);
            var file = DebugStoryFile(path as string);
            if (file == null)
            {
                return Error("no story file " + path);
            }
            return new Dictionary<string, object>
            {
                { "story_json", System.Text.Json.JsonSerializer.Serialize(file["commands"], new System.Text.Json.JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }) },
            };
        }
    }
}
