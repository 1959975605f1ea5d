// Stand-in of the game's server: the screens reached from the home screen's buttons: news (infos),
// the present box (presents) and achievements, computed from State (seed: master.home.json, player.home.json).
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public sealed partial class Server
    {
        // ---- News ----

        /// <summary>The infos a player can see now: visible, published, not deleted; newest first.</summary>
        List<Dictionary<string, object>> PublishedInfos()
        {
            var now = DateTime.Now;
            return State.MasterRows("infos")
                .Where(info => (bool)info["visible"] && info["deleted_at"] == null && State.Date(info["published_at"]) <= now)
                .OrderByDescending(info => State.Date(info["published_at"]))
                .ThenByDescending(info => State.Int(info["id"]))
                .ToList();
        }

        /// <summary>The page a news headline opens, served by the asset host as a web file.</summary>
        string InfoUrl(Dictionary<string, object> info)
        {
            return WebBaseUrl + "infos/" + info["id"] + ".html";
        }

        [Route("infos")]
        Dictionary<string, object> Infos(Request request)
        {
            var infos = PublishedInfos();
            return new Dictionary<string, object>
            {
                { "infos", infos },
                { "urls", infos.Select(info => (object)InfoUrl(info)).ToList() },
                { "all_infos_count", infos.Count },
                { "user_read_ids", State.Player["read_info_ids"] },
            };
        }

        /// <summary>Marks a published info read (once).</summary>
        [Route("infos/read")]
        Dictionary<string, object> ReadInfo(Request request)
        {
            var id = IntParam(request, "info_id") ?? 0;
            if (FindById(PublishedInfos(), "id", id) == null)
            {
                return Error("info " + id + " does not exist");
            }
            var read = (List<object>)State.Player["read_info_ids"];
            if (!read.Select(State.Int).Contains(id))
            {
                read.Add(id);
            }
            RefreshUnlockableAchievements();
            return new Dictionary<string, object>();
        }

        // ---- Present box ----

        Dictionary<string, object> PresentBox { get { return (Dictionary<string, object>)State.Master["present_box"]; } }

        /// <summary>
        /// The presents in the box, newest first. A present older than the box's ttl has expired and
        /// leaves the box.
        /// </summary>
        List<Dictionary<string, object>> BoxedPresents()
        {
            var expiredBefore = DateTime.Now.AddSeconds(-State.Int(PresentBox["ttl_seconds"]));
            var rows = (List<object>)State.Player["user_presents"];
            rows.RemoveAll(row => State.Date(((Dictionary<string, object>)row)["updated_at"]) <= expiredBefore);
            return rows.Cast<Dictionary<string, object>>()
                .Select((row, index) => new { row, index })
                .OrderByDescending(p => State.Date(p.row["updated_at"]))
                .ThenByDescending(p => p.index)
                .Select(p => p.row)
                .ToList();
        }

        Dictionary<string, object> ViewPresent(Dictionary<string, object> present)
        {
            return new Dictionary<string, object>
            {
                { "user_present", present },
                { "view_content", PresentContentView((Dictionary<string, object>)present["content_map"]) },
            };
        }

        /// <summary>ViewContent for a content_map; cards here, items and credit as everywhere.</summary>
        Dictionary<string, object> PresentContentView(Dictionary<string, object> content)
        {
            if ((string)content["type"] != "card")
            {
                return ViewContent(content);
            }
            var card = FindById(State.MasterRows("cards"), "id", State.Int(content["id"]));
            var amount = State.Int(content["amount"]);
            return new Dictionary<string, object>
            {
                { "image_asset", new Dictionary<string, object> { { "code", "image/card/square/frame/" + card["id"] + ".png.unity3d" } } },
                { "display_name", card["sub_name"] + " " + card["main_name"] },
                { "amount", amount },
                { "amount_with_suffix", amount + "枚" },
                { "description", card["description"] },
            };
        }

        static List<string> PresentIdsParam(Request request)
        {
            object value;
            request.Params.TryGetValue("present_ids[]", out value);
            return value == null ? new List<string>() : ((List<object>)value).Select(id => id.ToString()).ToList();
        }

        [Route("presents")]
        Dictionary<string, object> Presents(Request request)
        {
            var presents = BoxedPresents();
            return new Dictionary<string, object>
            {
                { "all_present_ids", presents.Select(p => p["id"]).ToList() },
                { "ttl", State.Int(PresentBox["ttl_seconds"]) },
                { "count_per_page", State.Int(PresentBox["count_per_page"]) },
                { "view_presents", presents.Take(State.Int(PresentBox["count_per_page"])).Select(p => (object)ViewPresent(p)).ToList() },
            };
        }

        /// <summary>The asked presents that are still in the box, in the order asked.</summary>
        [Route("presents/get_presents")]
        Dictionary<string, object> GetPresents(Request request)
        {
            var box = BoxedPresents();
            var presents = PresentIdsParam(request)
                .Select(id => box.FirstOrDefault(p => (string)p["id"] == id))
                .Where(p => p != null)
                .Select(p => (object)ViewPresent(p))
                .ToList();
            return new Dictionary<string, object> { { "view_presents", presents } };
        }

        /// <summary>
        /// Moves each present's content into the player's items, credit or cards and takes it out of the
        /// box. Nothing is received when one of the ids is not in the box.
        /// </summary>
        [Route("presents/receive")]
        Dictionary<string, object> ReceivePresents(Request request)
        {
            var box = BoxedPresents();
            var ids = PresentIdsParam(request);
            if (ids.Count == 0)
            {
                return Error("no present was chosen");
            }
            var presents = ids.Distinct().Select(id => box.FirstOrDefault(p => (string)p["id"] == id)).ToList();
            if (presents.Contains(null))
            {
                return Error("present " + ids.First(id => box.All(p => (string)p["id"] != id)) + " is not in the box");
            }

            var cardDiffs = new List<object>();
            foreach (var present in presents)
            {
                var diff = ReceiveContent((Dictionary<string, object>)present["content_map"]);
                if (diff != null)
                {
                    cardDiffs.Add(diff);
                }
                ((List<object>)State.Player["user_presents"]).Remove(present);
            }
            State.Player["received_present_count"] = State.Int(State.Player["received_present_count"]) + presents.Count;
            RefreshUnlockableAchievements();

            var exp = State.Int(State.User["exp"]);
            return new Dictionary<string, object>
            {
                {
                    "user_modification", new Dictionary<string, object>
                    {
                        { "card_diffs", cardDiffs },
                        { "character_diffs", new List<object>() },
                        { "unlocked_stories", new List<object>() },
                        { "previous_user_level", State.Int(State.User["level"]) },
                        { "previous_user_total_exp", exp },
                        { "current_user_total_exp", exp },
                    }
                },
            };
        }

        /// <summary>Adds a content_map {type: item|credit|card, id, amount} to the player; a card gives its CardDiff.</summary>
        Dictionary<string, object> ReceiveContent(Dictionary<string, object> content)
        {
            var amount = State.Int(content["amount"]);
            var id = State.Int(content["id"]);
            switch ((string)content["type"])
            {
                case "credit":
                    State.Player["credit"] = State.Int(State.Player["credit"]) + amount;
                    return null;
                case "item":
                    var userItem = FindById(State.PlayerRows("user_items"), "item_id", id);
                    if (userItem == null)
                    {
                        var item = FindById(State.MasterRows("items"), "id", id);
                        userItem = new Dictionary<string, object>
                        {
                            { "user_id", State.User["id"] }, { "item_id", id }, { "amount", 0 }, { "used_amount", 0 },
                            { "expire_at", item["expired_at"] }, { "created_at", State.Now() },
                        };
                        State.AddPlayerRow("user_items", userItem);
                    }
                    userItem["amount"] = State.Int(userItem["amount"]) + amount;
                    userItem["updated_at"] = State.Now();
                    return null;
                case "card":
                    return GiveCard(CardMaster(id), amount, "receive");
                default:
                    throw new InvalidOperationException("unknown content type " + content["type"]);
            }
        }

        // ---- Achievements ----

        /// <summary>How far the player is on an achievement's condition {type, value}.</summary>
        int AchievementProgress(Dictionary<string, object> achievement)
        {
            var condition = (Dictionary<string, object>)achievement["condition_map"];
            switch ((string)condition["type"])
            {
                case "user_level":
                    return State.Int(State.User["level"]);
                case "card_count":
                    return State.PlayerRows("user_cards").Count;
                case "info_read_count":
                    return ((List<object>)State.Player["read_info_ids"]).Count;
                case "present_received_count":
                    return State.Int(State.Player["received_present_count"]);
                default:
                    throw new InvalidOperationException("unknown achievement condition " + condition["type"]);
            }
        }

        static int AchievementCondition(Dictionary<string, object> achievement)
        {
            return State.Int(((Dictionary<string, object>)achievement["condition_map"])["value"]);
        }

        /// <summary>
        /// Achievements cleared but not yet unlocked (the home screen's badge); they unlock when the
        /// player opens the list.
        /// </summary>
        void RefreshUnlockableAchievements()
        {
            var unlocked = ((List<object>)State.Player["unlocked_achievement_ids"]).Select(State.Int).ToList();
            State.Player["unlockable_achievement_ids"] = State.MasterRows("achievements")
                .Where(a => !unlocked.Contains(State.Int(a["id"])) && AchievementProgress(a) >= AchievementCondition(a))
                .Select(a => a["id"])
                .ToList();
        }

        /// <summary>
        /// The list with each achievement's progress. An achievement cleared since the last look unlocks
        /// now (cleared_now) and its reward goes into the present box.
        /// </summary>
        [Route("achievements")]
        Dictionary<string, object> Achievements(Request request)
        {
            var unlocked = (List<object>)State.Player["unlocked_achievement_ids"];
            var views = new List<object>();
            foreach (var achievement in State.MasterRows("achievements"))
            {
                var progress = AchievementProgress(achievement);
                var condition = AchievementCondition(achievement);
                var content = (Dictionary<string, object>)achievement["content_map"];
                var clearedNow = progress >= condition && !unlocked.Select(State.Int).Contains(State.Int(achievement["id"]));
                if (clearedNow)
                {
                    unlocked.Add(achievement["id"]);
                    State.AddPlayerRow("user_presents", new Dictionary<string, object>
                    {
                        { "user_id", State.User["id"] },
                        { "id", "present-" + Guid.NewGuid().ToString("N") },
                        { "content_map", new Dictionary<string, object>(content) },
                        { "message", ((string)PresentBox["achievement_message"]).Replace("{name}", (string)achievement["name"]) },
                        { "updated_at", State.Now() },
                    });
                }
                views.Add(new Dictionary<string, object>
                {
                    { "achievement", achievement },
                    { "progress_value", progress },
                    { "condition_value", condition },
                    { "cleared_now", clearedNow },
                    { "content", PresentContentView(content) },
                });
            }
            RefreshUnlockableAchievements();
            return new Dictionary<string, object> { { "view_achievements", views } };
        }
    }
}
