// Stand-in of the game's server: the character room endpoints (room, touch, greet, love-up with impression points,
// gifts, dresses and backgrounds, voices, profile, favourite) and the character room index.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public sealed partial class Server
    {
        // Message types of character_room_messages: 1 home, 2 conversation (Endpoints.cs), and these.
        const int TouchMessage = 3;
        const int GreetMessage = 4;
        const int GiftMessage = 5;
        const int LoveUpMessage = 6;

        Dictionary<string, object> RoomRules { get { return (Dictionary<string, object>)State.Master["character_room_rules"]; } }

        /// <summary>The characters the player has, in their order.</summary>
        [Route("character_room_indices/get_characters")]
        Dictionary<string, object> GetRoomCharacters(Request request)
        {
            var owned = State.PlayerRows("user_characters").Select(row => State.Int(row["character_id"])).ToList();
            var characters = State.MasterRows("characters")
                .Where(character => owned.Contains(State.Int(character["id"])))
                .OrderBy(character => State.Int(character["order_num"]))
                .ToList();
            return new Dictionary<string, object> { { "characters", characters } };
        }

        /// <summary>
        /// A character's room (the favourite's when no id is given). The player's room is the favourite character's
        /// row of user_character_rooms; each character's row keeps the background shown in that character's room.
        /// Entering marks the character's last_room_at, the room update_background changes.
        /// </summary>
        [Route("character_rooms")]
        Dictionary<string, object> CharacterRoom(Request request)
        {
            var characterId = IntParam(request, "character_id") ?? State.Int(State.Player["favorite_character_id"]);
            var character = FindById(State.MasterRows("characters"), "id", characterId);
            var userCharacter = FindById(State.PlayerRows("user_characters"), "character_id", characterId);
            if (character == null || userCharacter == null)
            {
                return Error("character " + characterId + " is not in the player's characters");
            }
            userCharacter["last_room_at"] = State.Now();
            var rooms = State.PlayerRows("user_character_rooms");
            var room = FindById(rooms, "character_id", State.Int(State.Player["favorite_character_id"]));
            var backgrounds = State.MasterRows("character_room_backgrounds");
            var ownRoom = FindById(rooms, "character_id", characterId);
            var background = (ownRoom == null ? null : FindById(backgrounds, "id", State.Int(ownRoom["background_id"]))) ?? backgrounds.First();
            var now = DateTime.Now;
            return new Dictionary<string, object>
            {
                { "room", room },
                { "user_character", userCharacter },
                { "character", character },
                { "message", NextMessage(characterId, 1) },
                { "background", background },
                { "dress", FindById(State.MasterRows("character_room_dresses"), "id", State.Int(userCharacter["dress_id"])) },
                { "impression_pt", ImpressionPt() },
                { "unlocked_and_unread_story_count", UnlockedUnreadStoryCount(characterId) },
                { "love_level_total_required_pt_map", LoveLevels().ToDictionary(level => level["level"].ToString(), level => level["total_love_pt"]) },
                { "live2d_position_y", State.Settings["live2d_position_y"] },
                { "remaining_second_to_greetable", (int)Math.Max(0, Math.Ceiling((NextGreetable() - now).TotalSeconds)) },
            };
        }

        /// <summary>The character's touch lines for the touched part, in turn by the client's touch count.</summary>
        [Route("character_rooms/get_touch_message")]
        Dictionary<string, object> GetTouchMessage(Request request)
        {
            var characterId = IntParam(request, "character_id") ?? 0;
            var part = request.Params["part"] as string;
            var messages = RoomMessages(characterId, TouchMessage).Where(m => (m["part"] as string) == part).ToList();
            if (messages.Count == 0)
            {
                return Error("character " + characterId + " has nothing to say when touched on " + part);
            }
            var count = Math.Max(1, IntParam(request, "touch_count") ?? 1);
            return new Dictionary<string, object> { { "message", messages[(count - 1) % messages.Count] } };
        }

        /// <summary>
        /// Once per greet interval (shared by all characters, as the home screen counts it): the character gains the
        /// greet love points. Too early, nothing changes and the wait is told.
        /// </summary>
        [Route("character_rooms/greet")]
        Dictionary<string, object> Greet(Request request)
        {
            var characterId = IntParam(request, "character_id") ?? 0;
            var userCharacter = FindById(State.PlayerRows("user_characters"), "character_id", characterId);
            if (userCharacter == null)
            {
                return Error("character " + characterId + " is not in the player's characters");
            }
            var now = DateTime.Now;
            var greetable = NextGreetable() <= now;
            var reply = new Dictionary<string, object> { { "greetable", greetable } };
            if (greetable)
            {
                State.Player["greeted_at"] = State.Now();
                reply["user_modification"] = AddLovePt(userCharacter, State.Int(RoomRules["greet_love_pt"]));
                reply["message"] = RoomMessages(characterId, GreetMessage).FirstOrDefault();
            }
            reply["remaining_second_to_greetable"] = (int)Math.Max(0, Math.Ceiling((NextGreetable() - now).TotalSeconds));
            return reply;
        }

        /// <summary>Impression points each level above the current one costs from here (the sum of the steps).</summary>
        [Route("character_rooms/get_love_level_required_pt_map")]
        Dictionary<string, object> GetLoveLevelRequiredPtMap(Request request)
        {
            var characterId = IntParam(request, "character_id") ?? 0;
            var userCharacter = FindById(State.PlayerRows("user_characters"), "character_id", characterId);
            if (userCharacter == null)
            {
                return Error("character " + characterId + " is not in the player's characters");
            }
            return new Dictionary<string, object>
            {
                { "user_character", userCharacter },
                { "love_level_required_pt_map", RequiredImpressionPt(userCharacter).ToDictionary(pair => pair.Key.ToString(), pair => (object)pair.Value) },
            };
        }

        /// <summary>
        /// Spends impression points to raise the character to to_level: its love points rise to that level's total.
        /// </summary>
        [Route("character_rooms/use_impression_pt")]
        [Route("tutorials/use_impression_pt")]
        Dictionary<string, object> UseImpressionPt(Request request)
        {
            var characterId = IntParam(request, "character_id") ?? 0;
            var toLevel = IntParam(request, "to_level") ?? 0;
            var userCharacter = FindById(State.PlayerRows("user_characters"), "character_id", characterId);
            if (userCharacter == null)
            {
                return Error("character " + characterId + " is not in the player's characters");
            }
            int cost;
            if (!RequiredImpressionPt(userCharacter).TryGetValue(toLevel, out cost))
            {
                return Error("love level " + toLevel + " cannot be reached from level " + LoveLevel(userCharacter));
            }
            var impressionPt = State.Int(State.Player["impression_pt"]);
            if (cost > impressionPt)
            {
                return Error("印象値が足りません");
            }
            State.Player["impression_pt"] = impressionPt - cost;
            var total = State.Int(LoveLevels().First(level => State.Int(level["level"]) == toLevel)["total_love_pt"]);
            var modification = AddLovePt(userCharacter, total - State.Int(userCharacter["love_pt"]));
            return new Dictionary<string, object>
            {
                { "message", RoomMessages(characterId, LoveUpMessage).FirstOrDefault() },
                { "impression_pt", ImpressionPt() },
                { "user_character", userCharacter },
                { "user_modification", modification },
            };
        }

        /// <summary>The gifts and how many of each the player holds.</summary>
        [Route("character_rooms/get_usable_items")]
        Dictionary<string, object> GetUsableItems(Request request)
        {
            return new Dictionary<string, object>
            {
                { "items", State.MasterRows("character_room_gift_items").OrderBy(item => State.Int(item["order_num"])).ToList() },
                { "user_items", State.PlayerRows("user_gift_items") },
            };
        }

        /// <summary>Gives one gift: one fewer held, the character gains the gift's love points.</summary>
        [Route("character_rooms/use_item")]
        Dictionary<string, object> UseGift(Request request)
        {
            var characterId = IntParam(request, "character_id") ?? 0;
            var itemId = IntParam(request, "item_id") ?? 0;
            var userCharacter = FindById(State.PlayerRows("user_characters"), "character_id", characterId);
            var item = FindById(State.MasterRows("character_room_gift_items"), "id", itemId);
            var userItem = FindById(State.PlayerRows("user_gift_items"), "item_id", itemId);
            if (userCharacter == null || item == null)
            {
                return Error("no gift " + itemId + " for character " + characterId);
            }
            if (userItem == null || State.Int(userItem["amount"]) <= 0)
            {
                return Error(item["name"] + "を持っていません");
            }
            if (LoveLevel(userCharacter) >= State.Int(LoveLevels().Last()["level"]))
            {
                return Error("好感度が最大です");
            }
            userItem["amount"] = State.Int(userItem["amount"]) - 1;
            userItem["used_amount"] = State.Int(userItem["used_amount"]) + 1;
            userItem["updated_at"] = State.Now();
            var modification = AddLovePt(userCharacter, State.Int(((Dictionary<string, object>)item["effect_map"])["love_pt"]));
            return new Dictionary<string, object>
            {
                { "user_character", userCharacter },
                { "message", RoomMessages(characterId, GiftMessage).FirstOrDefault() },
                { "user_modification", modification },
            };
        }

        /// <summary>
        /// The character's dresses and all backgrounds, with the unlocked ones: a locked dress opens at its love level,
        /// a locked background when the player has it in unlocked_background_ids.
        /// </summary>
        [Route("character_rooms/get_dresses")]
        Dictionary<string, object> GetDresses(Request request)
        {
            var characterId = IntParam(request, "character_id") ?? 0;
            var userCharacter = FindById(State.PlayerRows("user_characters"), "character_id", characterId);
            if (userCharacter == null)
            {
                return Error("character " + characterId + " is not in the player's characters");
            }
            var dresses = State.MasterRows("character_room_dresses").Where(dress => State.Int(dress["character_id"]) == characterId).ToList();
            return new Dictionary<string, object>
            {
                { "user_character", userCharacter },
                { "dresses", dresses },
                { "unlocked_dress_ids", dresses.Where(dress => DressUnlocked(dress, userCharacter)).Select(dress => dress["id"]).ToList() },
                { "backgrounds", State.MasterRows("character_room_backgrounds") },
                { "unlocked_background_ids", State.Player["unlocked_background_ids"] },
                { "mini_motion_names", RoomRules["mini_motion_names"] },
            };
        }

        /// <summary>Puts an unlocked dress of the character on, as its full-size or mini dress by the dress's group.</summary>
        [Route("character_rooms/update_dress")]
        Dictionary<string, object> UpdateDress(Request request)
        {
            var characterId = IntParam(request, "character_id") ?? 0;
            var dressId = IntParam(request, "dress_id") ?? 0;
            var userCharacter = FindById(State.PlayerRows("user_characters"), "character_id", characterId);
            var dress = FindById(State.MasterRows("character_room_dresses"), "id", dressId);
            if (userCharacter == null || dress == null || State.Int(dress["character_id"]) != characterId)
            {
                return Error("dress " + dressId + " is not a dress of character " + characterId);
            }
            if (!DressUnlocked(dress, userCharacter))
            {
                return Error((string)dress["unlock_condition_text"]);
            }
            userCharacter[State.Int(dress["group_type_id"]) == 0 ? "dress_id" : "mini_dress_id"] = dressId;
            userCharacter["updated_at"] = State.Now();
            return new Dictionary<string, object>();
        }

        /// <summary>Sets an unlocked background in the room the player entered last.</summary>
        [Route("character_rooms/update_background")]
        Dictionary<string, object> UpdateBackground(Request request)
        {
            var backgroundId = IntParam(request, "background_id") ?? 0;
            var background = FindById(State.MasterRows("character_room_backgrounds"), "id", backgroundId);
            if (background == null)
            {
                return Error("no background " + backgroundId);
            }
            if ((bool)background["locked"] && !((List<object>)State.Player["unlocked_background_ids"]).Select(State.Int).Contains(backgroundId))
            {
                return Error((string)background["unlock_condition_text"]);
            }
            var lastCharacter = State.PlayerRows("user_characters").OrderByDescending(row => State.Date(row["last_room_at"])).First();
            var room = FindById(State.PlayerRows("user_character_rooms"), "character_id", State.Int(lastCharacter["character_id"]));
            if (room == null)
            {
                room = new Dictionary<string, object> { { "user_id", State.User["id"] }, { "character_id", lastCharacter["character_id"] } };
                State.AddPlayerRow("user_character_rooms", room);
            }
            room["background_id"] = backgroundId;
            return new Dictionary<string, object>();
        }

        /// <summary>The character's voices; one with condition type 1 plays from the love level in its condition value.</summary>
        [Route("character_rooms/get_playable_voices")]
        Dictionary<string, object> GetPlayableVoices(Request request)
        {
            var characterId = IntParam(request, "character_id") ?? 0;
            var userCharacter = FindById(State.PlayerRows("user_characters"), "character_id", characterId);
            if (userCharacter == null)
            {
                return Error("character " + characterId + " is not in the player's characters");
            }
            var voices = State.MasterRows("character_room_playable_voices")
                .Where(voice => State.Int(voice["character_id"]) == characterId)
                .OrderBy(voice => State.Int(voice["order_num"]))
                .ToList();
            var level = LoveLevel(userCharacter);
            return new Dictionary<string, object>
            {
                { "playable_voices", voices },
                {
                    "user_playable_voice_id_status_map", voices.ToDictionary(voice => voice["id"].ToString(), voice =>
                        (object)(State.Int(voice["condition_type_id"]) == 1 && level < State.Int(voice["condition_value"]) ? 0 : 1))
                },
            };
        }

        /// <summary>The character's profile with the class, club and committee it belongs to and their members.</summary>
        [Route("character_rooms/get_character_profile")]
        Dictionary<string, object> GetCharacterProfile(Request request)
        {
            var characterId = IntParam(request, "character_id") ?? 0;
            var profile = FindById(State.MasterRows("character_profiles"), "character_id", characterId);
            if (profile == null)
            {
                return Error("character " + characterId + " has no profile");
            }
            return new Dictionary<string, object>
            {
                { "character_profile", profile },
                { "character_class_group", CharacterGroup(profile, "class_id") },
                { "character_club_group", CharacterGroup(profile, "club_id") },
                { "character_committee_group", CharacterGroup(profile, "committee_id") },
            };
        }

        /// <summary>Makes the character the favourite: the one in the player's room (and on the title).</summary>
        [Route("character_rooms/update_room_character")]
        [Route("tutorials/register_favorite_character")]
        Dictionary<string, object> UpdateRoomCharacter(Request request)
        {
            var characterId = IntParam(request, "character_id") ?? 0;
            if (FindById(State.PlayerRows("user_characters"), "character_id", characterId) == null)
            {
                return Error("character " + characterId + " is not in the player's characters");
            }
            State.Player["favorite_character_id"] = characterId;
            if (FindById(State.PlayerRows("user_character_rooms"), "character_id", characterId) == null)
            {
                var backgrounds = State.MasterRows("character_room_backgrounds");
                State.AddPlayerRow("user_character_rooms", new Dictionary<string, object>
                {
                    { "user_id", State.User["id"] }, { "character_id", characterId }, { "background_id", backgrounds.First()["id"] },
                });
            }
            return new Dictionary<string, object>();
        }

        Dictionary<string, object> CharacterGroup(Dictionary<string, object> profile, string key)
        {
            object groupId;
            if (!profile.TryGetValue(key, out groupId) || groupId == null)
            {
                return null;
            }
            var members = State.MasterRows("character_profiles")
                .Where(other => other.ContainsKey(key) && State.Int(other[key]) == State.Int(groupId))
                .ToList();
            var memberIds = members.Select(member => State.Int(member["character_id"])).ToList();
            return new Dictionary<string, object>
            {
                { "character_group", FindById(State.MasterRows("character_groups"), "id", State.Int(groupId)) },
                { "members", members },
                { "characters", State.MasterRows("characters").Where(character => memberIds.Contains(State.Int(character["id"]))).ToList() },
            };
        }

        /// <summary>The character's stories the player has unlocked (unlocked_story_ids) and not read (read_story_ids).</summary>
        int UnlockedUnreadStoryCount(int characterId)
        {
            Func<string, List<int>> ids = key => State.Player.ContainsKey(key) ? ((List<object>)State.Player[key]).Select(State.Int).ToList() : new List<int>();
            var unlocked = ids("unlocked_story_ids");
            var read = ids("read_story_ids");
            return State.MasterRows("stories").Count(story => State.Int(story["character_id"]) == characterId
                && unlocked.Contains(State.Int(story["id"])) && !read.Contains(State.Int(story["id"])));
        }

        List<Dictionary<string, object>> RoomMessages(int characterId, int typeId)
        {
            return State.MasterRows("character_room_messages")
                .Where(m => State.Int(m["character_id"]) == characterId && State.Int(m["type_id"]) == typeId)
                .ToList();
        }

        Dictionary<string, object> ImpressionPt()
        {
            return new Dictionary<string, object> { { "user_id", State.User["id"] }, { "amount", State.Int(State.Player["impression_pt"]) } };
        }

        DateTime NextGreetable()
        {
            var greetedAt = State.Date(State.Player["greeted_at"]);
            return greetedAt == null ? DateTime.MinValue : greetedAt.Value.AddMinutes(State.Int(State.Settings["greet_interval_minutes"]));
        }

        List<Dictionary<string, object>> LoveLevels()
        {
            return State.MasterRows("character_love_levels").OrderBy(level => State.Int(level["level"])).ToList();
        }

        /// <summary>The highest level whose total the character's love points reach.</summary>
        int LoveLevel(Dictionary<string, object> userCharacter)
        {
            var lovePt = State.Int(userCharacter["love_pt"]);
            return State.Int(LoveLevels().Last(level => State.Int(level["total_love_pt"]) <= lovePt)["level"]);
        }

        Dictionary<int, int> RequiredImpressionPt(Dictionary<string, object> userCharacter)
        {
            var current = LoveLevel(userCharacter);
            var map = new Dictionary<int, int>();
            var sum = 0;
            foreach (var level in LoveLevels().Where(level => State.Int(level["level"]) > current))
            {
                sum += State.Int(level["impression_pt"]);
                map[State.Int(level["level"])] = sum;
            }
            return map;
        }

        bool DressUnlocked(Dictionary<string, object> dress, Dictionary<string, object> userCharacter)
        {
            return !(bool)dress["locked"] || LoveLevel(userCharacter) >= State.Int(dress["unlock_love_level"]);
        }

        /// <summary>
        /// Adds love points (capped at the top level's total) and the love level they reach; each level reached
        /// sends its reward to the present box. The reply's user_modification with this character's diff.
        /// </summary>
        Dictionary<string, object> AddLovePt(Dictionary<string, object> userCharacter, int amount)
        {
            var levels = LoveLevels();
            var previousLevel = LoveLevel(userCharacter);
            var previousPt = State.Int(userCharacter["love_pt"]);
            userCharacter["love_pt"] = Math.Min(previousPt + Math.Max(0, amount), State.Int(levels.Last()["total_love_pt"]));
            var level = LoveLevel(userCharacter);
            userCharacter["love_level_upped_count"] = level - 1;
            userCharacter["updated_at"] = State.Now();
            var character = FindById(State.MasterRows("characters"), "id", State.Int(userCharacter["character_id"]));
            var rewards = new List<object>();
            foreach (var reached in levels.Where(l => State.Int(l["level"]) > previousLevel && State.Int(l["level"]) <= level))
            {
                var content = reached["reward_content_map"] as Dictionary<string, object>;
                if (content == null)
                {
                    continue;
                }
                State.AddPlayerRow("user_presents", new Dictionary<string, object>
                {
                    { "user_id", State.User["id"] },
                    { "id", "present-" + Guid.NewGuid().ToString("N") },
                    { "content_map", new Dictionary<string, object>(content) },
                    { "message", ((string)RoomRules["love_level_reward_message"]).Replace("{level}", reached["level"].ToString()).Replace("{name}", (string)character["first_name"]) },
                    { "updated_at", State.Now() },
                });
                rewards.Add(ViewContent(content));
            }
            var diff = new Dictionary<string, object>
            {
                { "user_character", userCharacter },
                { "character", character },
                { "previous_love_level", previousLevel },
                { "previous_total_love_pt", previousPt },
                { "love_level_pt_map", levels.ToDictionary(l => l["level"].ToString(), l => l["total_love_pt"]) },
                { "view_contents", rewards },
            };
            return new Dictionary<string, object>
            {
                { "card_diffs", new List<object>() },
                { "character_diffs", new List<object> { diff } },
                { "unlocked_stories", new List<object>() },
            };
        }
    }
}
