// Stand-in of the game's server: the raid missions (event/raid_missions/*, events/raid_mission_rewards) and the
// raid encounter of a quest, computed from State (master.raids.json: event raid missions, their quest missions
// with level and rewards, the rules; player.raids.json: the raid missions of the player and of other users).
// A user raid mission's user_id is its owner; its max HP is its mission's hp times its level; status 0 runs,
// 1 is completed (RaidMissionStatus).
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public sealed partial class Server
    {
        /// <summary>
        /// Keeps each raid as a row of the player's user_raid_missions list, so every handler reads
        /// and writes that one shared list. A raid's HP is worked out on each call as its max HP
        /// minus the sum of its damage map, never below 0. RaidEncounter adds a new running raid,
        /// and RaidAttack adds the player's damage, capped at the HP left; at HP 0 it sets status 1
        /// and puts one present per reward content in the present box. help_me acts only on the
        /// raid last opened through show, so show and one attack must come before it. Pages of
        /// running raids are cut with the rules' page_size: an unknown id in
        /// get_active_missions_after gives FindIndex -1 and so the first page.
        /// </summary>
        static readonly string[] RaidTypes = { "normal", "large", "emergency" };

        readonly Random _raidRandom = new Random();

        /// <summary>The mission the player last opened (help_me names none).</summary>
        string _raidShownId;

        Dictionary<string, object> RaidRules { get { return (Dictionary<string, object>)State.Master["raid_rules"]; } }

        List<object> UserRaidMissions { get { return (List<object>)State.Player["user_raid_missions"]; } }

        Dictionary<string, object> RaidQuestMission(Dictionary<string, object> userMission)
        {
            return FindById(State.MasterRows("raid_quest_missions"), "id", State.Int(userMission["mission_id"]));
        }

        Dictionary<string, object> EventRaidMissionOf(Dictionary<string, object> mission)
        {
            return FindById(State.MasterRows("event_raid_missions"), "id", State.Int(mission["raid_mission_id"]));
        }

        int RaidTypeId(Dictionary<string, object> mission)
        {
            return Array.IndexOf(RaidTypes, (string)EventRaidMissionOf(mission)["type"]) + 1;
        }

        int RaidMaxHp(Dictionary<string, object> userMission)
        {
            return State.Int(RaidQuestMission(userMission)["hp"]) * State.Int(userMission["level"]);
        }

        static Dictionary<string, object> RaidDamages(Dictionary<string, object> userMission)
        {
            return (Dictionary<string, object>)userMission["user_damage_map"];
        }

        int RaidHp(Dictionary<string, object> userMission)
        {
            return Math.Max(0, RaidMaxHp(userMission) - RaidDamages(userMission).Values.Sum(State.Int));
        }

        static bool RaidExpired(Dictionary<string, object> userMission)
        {
            return DateTime.Now >= State.Date(userMission["expired_at"]);
        }

        static bool RaidActive(Dictionary<string, object> userMission)
        {
            return State.Int(userMission["status"]) == 0 && !RaidExpired(userMission);
        }

        /// <summary>The player's own missions and those of friends who asked for help.</summary>
        bool RaidVisible(Dictionary<string, object> userMission)
        {
            var owner = (string)userMission["user_id"];
            return owner == TalkPlayerId || FriendIdsOf(TalkPlayerId).Contains(owner) && (bool)userMission["support_rquested"];
        }

        /// <summary>The running missions the player sees, newest found first.</summary>
        List<Dictionary<string, object>> RaidActiveMissions()
        {
            return UserRaidMissions.Cast<Dictionary<string, object>>().Where(m => RaidActive(m) && RaidVisible(m))
                .OrderByDescending(m => State.Date(m["discovered_at"])).ThenBy(m => (string)m["id"], StringComparer.Ordinal).ToList();
        }

        bool HasActiveRaidMission()
        {
            return RaidActiveMissions().Count > 0;
        }

        Dictionary<string, object> RaidUserMission(string id)
        {
            return UserRaidMissions.Cast<Dictionary<string, object>>().FirstOrDefault(m => (string)m["id"] == id);
        }

        /// <summary>A row of the lists: the mission as the player sees it (owner, level, type, time left or found at).</summary>
        Dictionary<string, object> RaidListRow(Dictionary<string, object> userMission)
        {
            var mission = RaidQuestMission(userMission);
            var owner = (string)userMission["user_id"];
            return new Dictionary<string, object>
            {
                { "user_id", TalkPlayerId }, { "id", userMission["id"] }, { "index_id", userMission["id"] }, { "owner_user_id", owner },
                { "attacked", RaidDamages(userMission).ContainsKey(TalkPlayerId) }, { "finished", State.Int(userMission["status"]) == 1 },
                { "display_card_id", mission["display_card_id"] }, { "display_card_evolved", mission["display_card_evolved"] },
                { "type_id", RaidTypeId(mission) }, { "deck_type_id", mission["deck_type_id"] },
                { "name", mission["name"] }, { "description", mission["display_message"] }, { "level", userMission["level"] },
                { "owner_user_name", UserMapOf(owner)["name"] },
                { "expired_at", userMission["expired_at"] }, { "discovered_at", userMission["discovered_at"] },
            };
        }

        List<object> RaidRewardContents(Dictionary<string, object> mission)
        {
            return State.Rows(mission, "reward_content_maps").Select(c => (object)ViewContent(c)).ToList();
        }

        /// <summary>ViewRaidMission: the mission, its HP, state and time left, and its rewards.</summary>
        Dictionary<string, object> RaidView(Dictionary<string, object> userMission)
        {
            var mission = RaidQuestMission(userMission);
            return new Dictionary<string, object>
            {
                { "user_raid_mission", userMission },
                { "raid_mission", EventRaidMissionOf(mission) },
                { "mission", mission },
                { "expired", State.Int(userMission["status"]) == 0 && RaidExpired(userMission) },
                { "active", RaidActive(userMission) },
                { "max_hp", RaidMaxHp(userMission) },
                { "raid_mission_type_id", RaidTypeId(mission) },
                { "remaining_second_to_expired_at", (int)Math.Max(0, Math.Min(int.MaxValue, (State.Date(userMission["expired_at"]).Value - DateTime.Now).TotalSeconds)) },
                { "view_contents", RaidRewardContents(mission) },
            };
        }

        /// <summary>The power of a deck of the mission's kind (offense, defense, total by deck_type_id) per card.</summary>
        List<int> RaidCardPowers(Dictionary<string, object> viewDeck, Dictionary<string, object> mission, double boost)
        {
            var kind = new[] { "", "offense_power", "defense_power", "total_power" }[(State.Int(mission["deck_type_id"]) - 1) % 3 + 1];
            return ((List<object>)viewDeck["view_cards"]).Select(c => (int)(State.Int(((Dictionary<string, object>)c)[kind]) * boost)).ToList();
        }

        Dictionary<string, object> RaidBoosts { get { return (Dictionary<string, object>)RaidRules["bp_boost_map"]; } }

        [Route("event/raid_missions")]
        Dictionary<string, object> RaidIndex(Request request)
        {
            return new Dictionary<string, object>
            {
                { "missions", RaidActiveMissions().Take(State.Int(RaidRules["page_size"])).Select(m => (object)RaidListRow(m)).ToList() },
            };
        }

        /// <summary>The next page of the running missions after the one with the given id.</summary>
        [Route("event/raid_missions/get_active_missions_after")]
        Dictionary<string, object> RaidActiveMissionsAfter(Request request)
        {
            var missions = RaidActiveMissions();
            var id = request.Params.ContainsKey("id") ? request.Params["id"] as string : null;
            var index = missions.FindIndex(m => (string)m["id"] == id);
            return new Dictionary<string, object>
            {
                { "missions", missions.Skip(index + 1).Take(State.Int(RaidRules["page_size"])).Select(m => (object)RaidListRow(m)).ToList() },
            };
        }

        /// <summary>Completed or expired: the player's own, and friends' that the player fought in.</summary>
        [Route("event/raid_missions/get_finished_missions")]
        Dictionary<string, object> RaidFinishedMissions(Request request)
        {
            var finished = UserRaidMissions.Cast<Dictionary<string, object>>().Where(m => !RaidActive(m)).ToList();
            return new Dictionary<string, object>
            {
                { "my_missions", finished.Where(m => (string)m["user_id"] == TalkPlayerId).Select(m => (object)RaidListRow(m)).ToList() },
                {
                    "friend_missions", finished.Where(m => (string)m["user_id"] != TalkPlayerId && RaidDamages(m).ContainsKey(TalkPlayerId))
                        .Select(m => (object)RaidListRow(m)).ToList()
                },
            };
        }

        [Route("event/raid_missions/show")]
        Dictionary<string, object> RaidShow(Request request)
        {
            var userMission = RaidUserMission(request.Params["user_raid_mission_id"] as string);
            if (userMission == null || !RaidVisible(userMission) && !RaidDamages(userMission).ContainsKey(TalkPlayerId))
            {
                return Error("このレイドミッションは見られません");
            }
            _raidShownId = (string)userMission["id"];
            var mission = RaidQuestMission(userMission);
            var decks = State.PlayerRows("user_decks").Select(QuestViewDeck).ToList();
            var reply = new Dictionary<string, object>
            {
                { "mission", RaidView(userMission) },
                { "view_decks", decks.Cast<object>().ToList() },
            };
            // deck n (by its place in the list) → BP spent → the deck's power against this mission
            for (var i = 0; i < 5; i++)
            {
                reply["bp_boost_deck" + (i + 1) + "_total_power_map"] = i >= decks.Count ? new Dictionary<string, object>()
                    : RaidBoosts.ToDictionary(b => b.Key, b => (object)RaidCardPowers(decks[i], mission, Convert.ToDouble(b.Value)).Sum());
            }
            return reply;
        }

        /// <summary>
        /// The deck attacks with the BP spent: each card's power of the mission's kind times the BP boost. The BP
        /// is charged; the damage is the player's in the mission's damage map. HP 0 completes the mission and its
        /// rewards go to the player's present box.
        /// </summary>
        [Route("event/raid_missions/attack")]
        Dictionary<string, object> RaidAttack(Request request)
        {
            var userMission = RaidUserMission(request.Params["user_raid_mission_id"] as string);
            if (userMission == null || !RaidVisible(userMission) || (string)userMission["user_id"] != request.Params["owner_user_id"] as string)
            {
                return Error("このレイドミッションには参加できません");
            }
            if (!RaidActive(userMission))
            {
                return Error("このレイドミッションは終了しています");
            }
            var cost = IntParam(request, "cost") ?? 0;
            if (!RaidBoosts.ContainsKey(cost.ToString()) || QuestPoints("bp") < cost)
            {
                return Error("BPが不足しています");
            }
            var userDeck = FindById(State.PlayerRows("user_decks"), "deck_id", IntParam(request, "deck_id") ?? 0);
            if (userDeck == null)
            {
                return Error("デッキがありません");
            }
            SetQuestPoints("bp", QuestPoints("bp") - cost);
            var mission = RaidQuestMission(userMission);
            var deck = QuestViewDeck(userDeck);
            var cards = (List<object>)deck["view_cards"];
            var powers = RaidCardPowers(deck, mission, Convert.ToDouble(RaidBoosts[cost.ToString()]));
            var before = RaidHp(userMission);
            var damages = RaidDamages(userMission);
            object mine;
            damages[TalkPlayerId] = (damages.TryGetValue(TalkPlayerId, out mine) ? State.Int(mine) : 0) + Math.Min(before, powers.Sum());
            var after = RaidHp(userMission);
            userMission["updated_at"] = State.Now();
            if (after == 0)
            {
                userMission["status"] = 1;
                var message = ((string)RaidRules["present_message"]).Replace("{name}", (string)mission["name"]).Replace("{level}", userMission["level"].ToString());
                foreach (var content in State.Rows(mission, "reward_content_maps"))
                {
                    State.AddPlayerRow("user_presents", new Dictionary<string, object>
                    {
                        { "user_id", TalkPlayerId },
                        { "id", "present-" + Guid.NewGuid().ToString("N") },
                        { "content_map", new Dictionary<string, object>(content) },
                        { "message", message },
                        { "updated_at", State.Now() },
                    });
                }
            }
            var character = FindById(State.MasterRows("characters"), "id", State.Int(mission["character_id"]));
            Func<object, string> cardId = c => ((Dictionary<string, object>)((Dictionary<string, object>)c)["card"])["id"].ToString();
            Func<object, string> characterId = c => ((Dictionary<string, object>)((Dictionary<string, object>)c)["card"])["character_id"].ToString();
            return new Dictionary<string, object>
            {
                { "mission", RaidView(userMission) },
                {
                    "battle_raid_mission", new Dictionary<string, object>
                    {
                        { "raid_mission", EventRaidMissionOf(mission) }, { "mission", mission }, { "max_hp", RaidMaxHp(userMission) },
                        { "total_damage", RaidMaxHp(userMission) - after }, { "previous_damage", RaidMaxHp(userMission) - before },
                        { "level", userMission["level"] }, { "bgm_asset", QuestAsset("sound/bgm/mission.wav.unity3d") }, { "character_name", character["name"] },
                    }
                },
                {
                    "mission_result", new Dictionary<string, object>
                    {
                        { "before_hp", before }, { "after_hp", after }, { "cards", cards },
                        { "card_id_ability_ids_map", cards.ToDictionary(cardId, c => (object)new List<object>()) },
                        { "card_powers", powers.Cast<object>().ToList() }, { "skill_descriptions", cards.Select(c => (object)"").ToList() },
                        { "skills_executed", cards.Select(c => (object)false).ToList() },
                        { "character_dress_map", cards.Select(characterId).Distinct().ToDictionary(id => id, id => (object)"default") },
                        { "advantage_year_id", 0 }, { "advantage_year", "" }, { "advantage_ability_ids", new List<object>() },
                        { "advantage_abilities", new List<object>() }, { "key_frames", new List<object>() },
                    }
                },
            };
        }

        /// <summary>The running mission the player last opened, once the player has fought in it, asks for help (the owner's friends then list it).</summary>
        [Route("event/raid_missions/help_me")]
        Dictionary<string, object> RaidHelpMe(Request request)
        {
            var userMission = RaidUserMission(_raidShownId);
            if (userMission == null || !RaidActive(userMission) || !RaidDamages(userMission).ContainsKey(TalkPlayerId))
            {
                return Error("救援を求められるレイドミッションはありません");
            }
            userMission["support_rquested"] = true;
            userMission["updated_at"] = State.Now();
            return new Dictionary<string, object>();
        }

        [Route("event/raid_missions/get_supported_friends")]
        Dictionary<string, object> RaidSupportedFriends(Request request)
        {
            object ids;
            request.Params.TryGetValue("user_ids[]", out ids);
            var userIds = ((ids as List<object>) ?? new List<object>()).Select(id => id.ToString()).Where(UserExists).ToList();
            return new Dictionary<string, object> { { "view_users", userIds.Select(id => (object)ViewUserOf(id)).ToList() } };
        }

        /// <summary>The owner gives up a mission nobody has attacked yet: it is gone.</summary>
        [Route("event/raid_missions/give_up")]
        Dictionary<string, object> RaidGiveUp(Request request)
        {
            var userMission = RaidUserMission(request.Params["user_raid_mission_id"] as string);
            if (userMission == null || (string)userMission["user_id"] != TalkPlayerId || !RaidActive(userMission) || RaidDamages(userMission).Count > 0)
            {
                return Error("このレイドミッションはあきらめられません");
            }
            UserRaidMissions.Remove(userMission);
            return new Dictionary<string, object>();
        }

        /// <summary>Each raid mission with its level, type and rewards.</summary>
        [Route("events/raid_mission_rewards")]
        Dictionary<string, object> RaidMissionRewards(Request request)
        {
            var missions = State.MasterRows("raid_quest_missions");
            return new Dictionary<string, object>
            {
                { "quest_missions", missions },
                { "mission_id_raid_mission_level_map", missions.ToDictionary(m => m["id"].ToString(), m => m["level"]) },
                { "mission_id_raid_mission_type_map", missions.ToDictionary(m => m["id"].ToString(), m => (object)RaidTypeId(m)) },
                { "mission_id_reward_view_content_maps", missions.ToDictionary(m => m["id"].ToString(), m => (object)RaidRewardContents(m)) },
            };
        }

        /// <summary>
        /// The raid encounter at a stage's last mission: while the player has no running raid of their own, the
        /// stage's raid mission is met with its encounter probability and becomes the player's new raid. Null when none is met.
        /// </summary>
        Dictionary<string, object> RaidEncounter(Dictionary<string, object> stage)
        {
            var mission = State.MasterRows("raid_quest_missions").FirstOrDefault(m => State.Int(m["stage_id"]) == State.Int(stage["id"]));
            if (mission == null || RaidActiveMissions().Any(m => (string)m["user_id"] == TalkPlayerId)
                || _raidRandom.NextDouble() >= Convert.ToDouble(EventRaidMissionOf(mission)["encounter_probability"]))
            {
                return null;
            }
            var now = DateTime.Now;
            var userMission = new Dictionary<string, object>
            {
                { "user_id", TalkPlayerId }, { "id", "raid-" + Guid.NewGuid().ToString("N") }, { "mission_id", mission["id"] },
                { "level", mission["level"] }, { "status", 0 }, { "support_rquested", false }, { "user_damage_map", new Dictionary<string, object>() },
                { "discovered_at", State.Now() },
                { "expired_at", now.AddSeconds(State.Int(EventRaidMissionOf(mission)["duration_seconds"])).ToString(State.DateFormat, System.Globalization.CultureInfo.InvariantCulture) },
                { "updated_at", State.Now() },
            };
            UserRaidMissions.Add(userMission);
            return userMission;
        }

        /// <summary>BattleQuestMission of a raid for the encounter animation.</summary>
        Dictionary<string, object> RaidBattleQuestMission(Dictionary<string, object> userMission)
        {
            var mission = RaidQuestMission(userMission);
            return new Dictionary<string, object>
            {
                { "mission", mission },
                { "previous_damage", RaidMaxHp(userMission) - RaidHp(userMission) },
                { "background_id", mission["background_id"].ToString() },
                { "time_range", mission["time_range"].ToString() },
                { "bgm_asset", QuestAsset("sound/bgm/mission.wav.unity3d") },
                { "character_name", FindById(State.MasterRows("characters"), "id", State.Int(mission["character_id"]))["name"] },
            };
        }
    }
}
