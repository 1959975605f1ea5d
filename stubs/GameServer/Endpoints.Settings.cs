// Stand-in of the game's server: settings (app, user, link tabs), account take-over, inquiry mail text
// and maintenance (app_status_code 1000 while a maintenance period of master "admin_maintenances" covers now).
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public sealed partial class Server
    {
        static readonly string[] PushNotificationKeys =
        {
            "enable_talk_notification", "enable_large_mission_help_notification", "enable_emergency_mission_help_notification",
        };

        Dictionary<string, object> Rules { get { return (Dictionary<string, object>)State.Master["setting_rules"]; } }

        /// <summary>
        /// The reply to any request while a maintenance period covers now (the inquiry mail text stays
        /// served, as the maintenance screen offers it); null otherwise.
        /// </summary>
        Dictionary<string, object> MaintenanceReply(Request request)
        {
            var now = DateTime.Now;
            var maintenance = State.MasterRows("admin_maintenances").FirstOrDefault(row => State.Date(row["began_at"]) != null && Active(row, now));
            if (maintenance == null || request.Path == "inquiry/get_mail_text")
            {
                return null;
            }
            return new Dictionary<string, object> { { "app_status_code", 1000 }, { "maintenance", maintenance } };
        }

        [Route("settings")]
        Dictionary<string, object> SettingsIndex(Request request)
        {
            var reply = new Dictionary<string, object>
            {
                { "take_over_code", State.Player["take_over_code"] },
                { "password_exist", State.Player["take_over_password"] != null },
                { "search_id", State.Player["search_id"] },
                { "max_nickname_length", Rules["max_nickname_length"] },
                { "max_take_over_password_length", Rules["max_take_over_password_length"] },
                { "min_take_over_password_length", Rules["min_take_over_password_length"] },
                { "social_take_over_setting_exists", SocialLinksOf(request).Any() },
            };
            foreach (var setting in (Dictionary<string, object>)State.Player["push_notification_settings"])
            {
                reply[setting.Key] = setting.Value;
            }
            return reply;
        }

        [Route("settings/update_push_notification_enable_setting")]
        Dictionary<string, object> UpdatePushNotificationEnableSetting(Request request)
        {
            var settings = (Dictionary<string, object>)State.Player["push_notification_settings"];
            var keys = PushNotificationKeys.Where(request.Params.ContainsKey).ToList();
            if (keys.Count == 0)
            {
                return Error("no notification setting was sent");
            }
            foreach (var key in keys)
            {
                // The client sends bool.ToString(): "True" / "False".
                settings[key] = bool.Parse((string)request.Params[key]);
            }
            return new Dictionary<string, object>();
        }

        [Route("settings/update_sound_setting")]
        Dictionary<string, object> UpdateSoundSetting(Request request)
        {
            State.Player["sound_setting_exists"] = true;
            return new Dictionary<string, object>();
        }

        [Route("settings/update_nickname")]
        Dictionary<string, object> UpdateNickname(Request request)
        {
            var nickname = request.Params.ContainsKey("nickname") ? request.Params["nickname"] as string : null;
            var max = State.Int(Rules["max_nickname_length"]);
            if (string.IsNullOrWhiteSpace(nickname) || nickname.Length > max)
            {
                return Error("名前は1〜" + max + "文字で入力してください");
            }
            State.User["name"] = nickname;
            State.User["updated_at"] = State.Now();
            return new Dictionary<string, object>();
        }

        [Route("settings/update_take_over_password")]
        Dictionary<string, object> UpdateTakeOverPassword(Request request)
        {
            var password = request.Params.ContainsKey("password") ? request.Params["password"] as string : null;
            var min = State.Int(Rules["min_take_over_password_length"]);
            var max = State.Int(Rules["max_take_over_password_length"]);
            if (password == null || password.Length < min || password.Length > max)
            {
                return Error("パスワードは" + min + "〜" + max + "文字で入力してください");
            }
            State.Player["take_over_password"] = password;
            return new Dictionary<string, object>();
        }

        /// <summary>The code and password set on the account bind the asking device to it.</summary>
        [Route("take_overs/take_over_with_code")]
        Dictionary<string, object> TakeOverWithCode(Request request)
        {
            var password = State.Player["take_over_password"] as string;
            if (password == null
                || !Equals(request.Params.GetValueOrDefault("take_over_code"), State.Player["take_over_code"])
                || !Equals(request.Params.GetValueOrDefault("take_over_password"), password))
            {
                return Error("引き継ぎコードまたはパスワードが正しくありません");
            }
            RecordTakeOver(request, "code");
            return new Dictionary<string, object>();
        }

        void RecordTakeOver(Request request, string method)
        {
            State.AddPlayerRow("take_overs", new Dictionary<string, object>
            {
                { "client_id", request.ClientId }, { "method", method }, { "created_at", State.Now() },
            });
        }

        /// <summary>This device's links to the platform type of the request ("type:global id" keys).</summary>
        List<string> SocialLinksOf(Request request)
        {
            var prefix = IntParam(request, "game_platform_type_id") + ":";
            return State.SocialLinks.Where(link => link.Key.StartsWith(prefix) && link.Value == request.ClientId).Select(link => link.Key).ToList();
        }

        [Route("settings/destroy_social_take_over_setting")]
        Dictionary<string, object> DestroySocialTakeOverSetting(Request request)
        {
            var links = SocialLinksOf(request);
            if (links.Count == 0)
            {
                return Error("連携されていません");
            }
            foreach (var link in links)
            {
                State.SocialLinks.Remove(link);
            }
            return new Dictionary<string, object>();
        }

        /// <summary>The account linked to the global id by another device is taken over by this one.</summary>
        [Route("settings/synchronize_social_take_over_setting")]
        Dictionary<string, object> SynchronizeSocialTakeOverSetting(Request request)
        {
            var key = IntParam(request, "game_platform_type_id") + ":" + request.Params["global_id"];
            if (!State.SocialLinks.ContainsKey(key))
            {
                return Error("引き継ぎ可能なアカウントがありません");
            }
            State.SocialLinks[key] = request.ClientId;
            RecordTakeOver(request, "social");
            return new Dictionary<string, object>();
        }

        [Route("settings/get_twitter_screen_name")]
        Dictionary<string, object> GetTwitterScreenName(Request request)
        {
            return new Dictionary<string, object> { { "twitter_screen_name", State.Player["twitter_screen_name"] ?? string.Empty } };
        }

        /// <summary>
        /// Starts a Twitter authorization (to link, or to take an account over): a token is kept and its
        /// authorize page URL handed out. The stand-in has no Twitter, so no authorization completes.
        /// </summary>
        [Route("twitter/start_authorization")]
        [Route("take_overs/take_over_with_twitter")]
        Dictionary<string, object> StartTwitterAuthorization(Request request)
        {
            var token = Guid.NewGuid().ToString("N");
            State.AddPlayerRow("twitter_authorizations", new Dictionary<string, object>
            {
                { "token", token }, { "client_id", request.ClientId }, { "take_over", request.Path.StartsWith("take_overs/") }, { "created_at", State.Now() },
            });
            return new Dictionary<string, object> { { "authorize_url", WebBaseUrl + "twitter/authorize?oauth_token=" + token } };
        }

        /// <summary>The three mail forms, their body naming this device's client id and the user id.</summary>
        [Route("inquiry/get_mail_text")]
        Dictionary<string, object> GetMailText(Request request)
        {
            var mail = (Dictionary<string, object>)State.Master["inquiry_mail"];
            var body = ((string)mail["body"]).Replace("{client_id}", request.ClientId).Replace("{user_id}", (string)State.User["id"]);
            var textMap = ((Dictionary<string, object>)mail["forms"]).ToDictionary(
                form => form.Key,
                form => (object)new Dictionary<string, object>((Dictionary<string, object>)form.Value) { { "body", body } });
            return new Dictionary<string, object> { { "address", mail["address"] }, { "text_map", textMap } };
        }
    }
}
