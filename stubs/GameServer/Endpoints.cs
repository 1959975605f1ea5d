// Stand-in of the game's server: the endpoints it answers, each computed from State and the request's
// parameters (keys as the client's response classes read them, shared/notes/server-api.md §2-§4).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace GameServer
{
    public sealed partial class Server
    {
        Dictionary<string, object> Answer(Request request)
        {
            var reply = MaintenanceReply(request) ?? ClientUpdateReply(request);
            if (reply != null)
            {
                return reply;
            }
            switch (request.Path)
            {
                case "settings/get_initial_settings": reply = GetInitialSettings(request); break;
                case "titles/get_title_voice_asset": reply = GetTitleVoiceAsset(); break;
                case "my_pages": reply = MyPage(request); break;
                case "character_rooms/get_conversation_message": reply = GetConversationMessage(request); break;
                case "items": reply = Items(); break;
                case "settings/create_social_take_over_setting": reply = CreateSocialTakeOverSetting(request); break;
                case "settings/update_push_notification_setting": reply = UpdatePushNotificationSetting(request); break;
                default:
                    var route = GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic)
                        .FirstOrDefault(m => m.GetCustomAttributes<RouteAttribute>().Any(a => a.Path == request.Path));
                    if (route == null)
                    {
                        return Error(request.Path + " is not served by the stand-in server");
                    }
                    reply = (Dictionary<string, object>)route.Invoke(this, new object[] { request });
                    break;
            }
            if (reply.ContainsKey("app_status_code"))
            {
                return reply;
            }
            reply["app_status_code"] = 0;
            AdvanceTutorial(request.Path);
            reply["user"] = State.User;
            reply["user_credit"] = State.Int(State.Player["credit"]);
            reply["user_max_st"] = State.Int(State.Player["max_st"]);
            reply["min_asset_bundle_version"] = MinAssetBundleVersionFor(request);
            return reply;
        }

        static Dictionary<string, object> Error(string message)
        {
            return new Dictionary<string, object> { { "app_status_code", 1 }, { "app_message", message } };
        }

        static int? IntParam(Request request, string key)
        {
            object value;
            if (!request.Params.TryGetValue(key, out value) || value == null)
            {
                return null;
            }
            return State.Int(value);
        }

        /// <summary>The client sends true as "1" and false as nil.</summary>
        static bool BoolParam(Request request, string key)
        {
            object value;
            return request.Params.TryGetValue(key, out value) && value != null && value.ToString() == "1";
        }

        static Dictionary<string, object> FindById(IEnumerable<Dictionary<string, object>> rows, string key, int id)
        {
            return rows.FirstOrDefault(row => State.Int(row[key]) == id);
        }

        Dictionary<string, object> GetInitialSettings(Request request)
        {
            var reply = new Dictionary<string, object>((Dictionary<string, object>)State.Settings["initial_settings"]);
            reply["unique_key"] = State.UniqueKeyOf(request.ClientId);
            reply["asset_bundle_base_url"] = AssetBaseUrl;
            reply["asset_bundle_version"] = AssetBundleVersionFor(request.ClientId);
            reply["web_resource_base_url"] = WebBaseUrl;
            reply["web_voice_resource_base_url"] = WebBaseUrl;
            State.User["logged_at"] = State.Now();
            return reply;
        }

        /// <summary>
        /// Links the platform's global id to the asking client; a link that another client already made
        /// is reported, so the client can take that account over.
        /// </summary>
        Dictionary<string, object> CreateSocialTakeOverSetting(Request request)
        {
            var key = IntParam(request, "game_platform_type_id") + ":" + request.Params["global_id"];
            string owner;
            var exists = State.SocialLinks.TryGetValue(key, out owner) && owner != request.ClientId;
            if (!exists)
            {
                State.SocialLinks[key] = request.ClientId;
            }
            return new Dictionary<string, object> { { "synchronizable_setting_exists", exists } };
        }

        Dictionary<string, object> UpdatePushNotificationSetting(Request request)
        {
            object token;
            State.Player["device_token"] = request.Params.TryGetValue("device_token", out token) ? token : request.Params["registration_id"];
            return new Dictionary<string, object>();
        }

        Dictionary<string, object> GetTitleVoiceAsset()
        {
            var favorite = State.Int(State.Player["favorite_character_id"]);
            var voices = State.MasterRows("title_voices");
            var voice = FindById(voices, "character_id", favorite) ?? voices.First();
            return new Dictionary<string, object> { { "title_voice_asset", new Dictionary<string, object> { { "code", voice["code"] } } } };
        }

        Dictionary<string, object> MyPage(Request request)
        {
            var characterId = IntParam(request, "character_id") ?? State.Int(State.Player["favorite_character_id"]);
            var character = FindById(State.MasterRows("characters"), "id", characterId);
            var userCharacter = FindById(State.PlayerRows("user_characters"), "character_id", characterId);
            if (character == null || userCharacter == null)
            {
                return Error("character " + characterId + " is not in the player's characters");
            }
            var room = FindById(State.PlayerRows("user_character_rooms"), "character_id", characterId);
            var backgrounds = State.MasterRows("character_room_backgrounds");
            var background = (room == null ? null : FindById(backgrounds, "id", State.Int(room["background_id"]))) ?? backgrounds.First();
            var dress = FindById(State.MasterRows("character_room_dresses"), "id", State.Int(userCharacter["dress_id"]));

            var now = DateTime.Now;
            var banners = State.MasterRows("banners")
                .Where(banner => Active(banner, now))
                .Select(banner =>
                {
                    var view = new Dictionary<string, object> { { "banner", banner }, { "limited", banner["ended_at"] != null } };
                    if (banner["ended_at"] != null)
                    {
                        view["remaining_seconds"] = (int)Math.Min(int.MaxValue, (State.Date(banner["ended_at"]).Value - now).TotalSeconds);
                    }
                    return view;
                })
                .ToList();

            var readInfoIds = ((List<object>)State.Player["read_info_ids"]).Select(State.Int).ToList();
            var unreadInfoCount = State.MasterRows("infos")
                .Count(info => (bool)info["visible"] && State.Date(info["published_at"]) <= now && !readInfoIds.Contains(State.Int(info["id"])));

            var greetedAt = State.Date(State.Player["greeted_at"]);
            var greetable = greetedAt == null ? now : greetedAt.Value.AddMinutes(State.Int(State.Settings["greet_interval_minutes"]));

            var exp = State.Int(State.User["exp"]);
            var nextLevel = State.MasterRows("user_levels").FirstOrDefault(level => State.Int(level["level"]) == State.Int(State.User["level"]) + 1);

            return new Dictionary<string, object>
            {
                { "login_bonus_result", BoolParam(request, "check_login_bonus") ? ReceiveLoginBonus(now) : null },
                { "present_count", State.PlayerRows("user_presents").Count },
                { "unread_info_count", unreadInfoCount },
                { "unlockable_achievement_count", ((List<object>)State.Player["unlockable_achievement_ids"]).Count },
                { "banners", banners },
                { "character", character },
                { "background", background },
                { "dress", dress },
                { "message", NextMessage(characterId, 1) },
                { "user_required_exp_to_next_level", nextLevel == null ? 0 : Math.Max(0, State.Int(nextLevel["total_exp"]) - exp) },
                { "impression_pt", State.Int(State.Player["impression_pt"]) },
                { "live2d_position_y", State.Settings["live2d_position_y"] },
                { "has_active_raid_mission", HasActiveRaidMission() },
                { "event_joinable", State.MasterRows("events").Any(e => Active(e, now)) },
                { "remaining_second_to_greetable", (int)Math.Max(0, Math.Ceiling((greetable - now).TotalSeconds)) },
            };
        }

        static bool Active(Dictionary<string, object> row, DateTime now)
        {
            var began = State.Date(row["began_at"]);
            var ended = State.Date(row["ended_at"]);
            return (began == null || began <= now) && (ended == null || now < ended);
        }

        /// <summary>
        /// Once a day: the next day of the 7-day cycle is given as a present, and the result shows the
        /// whole week (day is 0-based; messages carry the day number).
        /// </summary>
        Dictionary<string, object> ReceiveLoginBonus(DateTime now)
        {
            var state = (Dictionary<string, object>)State.Player["login_bonus"];
            var today = now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            if ((state["received_on"] as string) == today)
            {
                return null;
            }
            var master = (Dictionary<string, object>)State.Master["login_bonus"];
            var days = State.Rows(master, "days");
            var day = (State.Int(state["day"]) + 1) % days.Count;
            state["day"] = day;
            state["received_on"] = today;

            var content = (Dictionary<string, object>)days[day]["content_map"];
            State.AddPlayerRow("user_presents", new Dictionary<string, object>
            {
                { "user_id", State.User["id"] },
                { "id", "present-" + Guid.NewGuid().ToString("N") },
                { "content_map", new Dictionary<string, object>(content) },
                { "message", ((string)master["present_message"]).Replace("{day}", (day + 1).ToString()) },
                { "updated_at", State.Now() },
            });

            return new Dictionary<string, object>
            {
                { "day", day },
                { "messages", ((List<object>)master["messages"]).Select(m => (object)((string)m).Replace("{day}", (day + 1).ToString())).ToList() },
                { "view_contents", days.Select(d => (object)ViewContent((Dictionary<string, object>)d["content_map"])).ToList() },
            };
        }

        /// <summary>A content_map {type: item|credit, id, amount} as the client's ViewContent.</summary>
        Dictionary<string, object> ViewContent(Dictionary<string, object> content)
        {
            var amount = State.Int(content["amount"]);
            string code, name, description;
            if ((string)content["type"] == "item")
            {
                var item = FindById(State.MasterRows("items"), "id", State.Int(content["id"]));
                code = "image/item/ticket/no_frame/content/" + item["id"] + ".png.unity3d";
                name = (string)item["name"];
                description = (string)item["description"];
            }
            else
            {
                code = "image/credit/no_frame/content/default.png.unity3d";
                name = (string)State.Settings["credit_name"];
                description = "";
            }
            return new Dictionary<string, object>
            {
                { "image_asset", new Dictionary<string, object> { { "code", code } } },
                { "display_name", name },
                { "amount", amount },
                { "amount_with_suffix", amount + "個" },
                { "description", description },
            };
        }

        /// <summary>The character's room messages of a type (1 home, 2 conversation), in turn.</summary>
        Dictionary<string, object> NextMessage(int characterId, int typeId)
        {
            var messages = State.MasterRows("character_room_messages")
                .Where(m => State.Int(m["character_id"]) == characterId && State.Int(m["type_id"]) == typeId)
                .ToList();
            if (messages.Count == 0)
            {
                return null;
            }
            var key = characterId + "/" + typeId;
            int turn;
            _messageTurns.TryGetValue(key, out turn);
            _messageTurns[key] = turn + 1;
            return messages[turn % messages.Count];
        }

        readonly Dictionary<string, int> _messageTurns = new Dictionary<string, int>();

        Dictionary<string, object> GetConversationMessage(Request request)
        {
            var characterId = IntParam(request, "character_id") ?? 0;
            var message = NextMessage(characterId, 2);
            if (message == null)
            {
                return Error("character " + characterId + " has no conversation message");
            }
            return new Dictionary<string, object> { { "message", message } };
        }

        Dictionary<string, object> Items()
        {
            var userItems = State.PlayerRows("user_items");
            var items = State.MasterRows("items")
                .Where(item => userItems.Any(userItem => State.Int(userItem["item_id"]) == State.Int(item["id"])))
                .ToList();
            return new Dictionary<string, object> { { "items", items }, { "user_items", userItems } };
        }
    }

    /// <summary>Marks a handler (Dictionary&lt;string, object&gt; Name(Request request)) for a path; one file per screen area.</summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    sealed class RouteAttribute : Attribute
    {
        public RouteAttribute(string path)
        {
            Path = path;
        }

        public string Path { get; }
    }
}
