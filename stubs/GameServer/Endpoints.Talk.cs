// Stand-in of the game's server: the talk endpoints (communities, friend chats, friendships) and users/show,
// computed from State (master.talk.json: communities, their responses, stamps, other users; player.talk.json:
// friends, followed communities, friendship requests, chat responses).
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public sealed partial class Server
    {
        Dictionary<string, object> TalkSettings { get { return (Dictionary<string, object>)State.Master["talk_settings"]; } }

        string TalkPlayerId { get { return (string)State.User["id"]; } }

        List<string> FriendIdsOf(string userId)
        {
            var owner = userId == TalkPlayerId ? State.Player : OtherUser(userId);
            return ((List<object>)owner["friend_ids"]).Cast<string>().ToList();
        }

        void SetFriendIds(string userId, List<string> ids)
        {
            var owner = userId == TalkPlayerId ? State.Player : OtherUser(userId);
            owner["friend_ids"] = ids.Cast<object>().ToList();
        }

        Dictionary<string, object> OtherUser(string userId)
        {
            return State.MasterRows("other_users").FirstOrDefault(u => (string)((Dictionary<string, object>)u["user"])["id"] == userId);
        }

        bool UserExists(string userId)
        {
            return userId == TalkPlayerId || OtherUser(userId) != null;
        }

        static string TalkText(Request request, string key)
        {
            object value;
            return request.Params.TryGetValue(key, out value) && value != null ? value.ToString() : null;
        }

        // ---- users as the lists and the profile show them ----

        /// <summary>The user's leader deck as ViewDeck: the player's favourite user_deck, or another user's deck_cards.</summary>
        Dictionary<string, object> TalkViewDeck(string userId)
        {
            List<Dictionary<string, object>> userCards;
            Dictionary<string, object> userDeck;
            if (userId == TalkPlayerId)
            {
                var deckId = State.Int(State.User["favorite_deck_id"]);
                userDeck = FindById(State.PlayerRows("user_decks"), "deck_id", deckId) ?? State.PlayerRows("user_decks").First();
                var owned = State.PlayerRows("user_cards");
                userCards = ((List<object>)userDeck["card_ids"]).Select(id => FindById(owned, "card_id", State.Int(id))).ToList();
            }
            else
            {
                var other = OtherUser(userId);
                userCards = State.Rows(other, "deck_cards").Select(c => UserCardOf(userId, c)).ToList();
                userDeck = new Dictionary<string, object>
                {
                    { "user_id", userId },
                    { "deck_id", State.Int(((Dictionary<string, object>)other["user"])["favorite_deck_id"]) },
                    { "name", "" },
                    { "card_ids", userCards.Select(c => c["card_id"]).ToList() },
                };
            }
            return new Dictionary<string, object>
            {
                { "user_deck", userDeck },
                { "synchronize_skill_name", "" },
                { "synchronize_character_ids", new List<object>() },
                { "view_cards", userCards.Select(c => (object)CardViewBattle(c)).ToList() },
            };
        }

        /// <summary>A UserCard of another user: the card's master powers at the level it has.</summary>
        Dictionary<string, object> UserCardOf(string userId, Dictionary<string, object> deckCard)
        {
            var card = FindById(State.MasterRows("cards"), "id", State.Int(deckCard["card_id"]));
            var userCard = new Dictionary<string, object>
            {
                { "user_id", userId }, { "card_id", card["id"] }, { "exp", 0 }, { "level", deckCard["level"] },
                { "current_max_level", deckCard["current_max_level"] }, { "usage_pt", 0 }, { "special", false }, { "count", 1 },
                { "character_id", card["character_id"] }, { "year_type_id", card["year_type_id"] }, { "rare_type_id", card["rare_type_id"] },
            };
            foreach (var key in new[] { "at_init_level", "at_max1_level", "at_max2_level", "df_init_level", "df_max1_level", "df_max2_level" })
            {
                userCard[key] = card[key];
            }
            return userCard;
        }

        Dictionary<string, object> UserMapOf(string userId)
        {
            return userId == TalkPlayerId ? State.User : (Dictionary<string, object>)OtherUser(userId)["user"];
        }

        /// <summary>ViewUser: the user, the nickname and the leader card as icon.</summary>
        Dictionary<string, object> ViewUserOf(string userId)
        {
            var user = UserMapOf(userId);
            var leader = (Dictionary<string, object>)((List<object>)TalkViewDeck(userId)["view_cards"]).First();
            return new Dictionary<string, object>
            {
                { "user", user },
                { "nickname", user["name"] },
                { "icon_card_id", ((Dictionary<string, object>)leader["user_card"])["card_id"] },
                { "icon_card_evolved", leader["evolved"] },
                { "icon_card_special", ((Dictionary<string, object>)leader["user_card"])["special"] },
            };
        }

        [Route("users/show")]
        Dictionary<string, object> UsersShow(Request request)
        {
            var userId = TalkText(request, "user_id");
            if (userId == null || !UserExists(userId))
            {
                return Error("user " + userId + " does not exist");
            }
            var view = ViewUserOf(userId);
            return new Dictionary<string, object>
            {
                { "target_user", view["user"] },
                { "target_user_nickname", view["nickname"] },
                { "target_user_friend_count", FriendIdsOf(userId).Count },
                { "friend_count", FriendIdsOf(TalkPlayerId).Count },
                { "max_friend_count", TalkSettings["max_friend_count"] },
                { "search_id", userId == TalkPlayerId ? State.Player["search_id"] : OtherUser(userId)["search_id"] },
                { "deck", TalkViewDeck(userId) },
                { "my_friend", FriendIdsOf(TalkPlayerId).Contains(userId) },
                { "friend_requested", PendingRequest(TalkPlayerId, userId) != null },
            };
        }

        // ---- communities ----

        List<Dictionary<string, object>> CommunityResponsesOf(int communityId)
        {
            return State.MasterRows("community_responses").Where(r => State.Int(r["community_id"]) == communityId)
                .OrderBy(r => State.Int(r["order_num"])).ToList();
        }

        Dictionary<string, object> CommunityOf(Dictionary<string, object> community)
        {
            var row = new Dictionary<string, object>(community);
            row["response_count"] = CommunityResponsesOf(State.Int(community["id"])).Count;
            return row;
        }

        List<int> FollowedCommunityIds()
        {
            return State.PlayerRows("user_communities").Select(r => State.Int(r["community_id"])).ToList();
        }

        /// <summary>A response's message as shown: a removed one shows the removal notice.</summary>
        string ShownMessage(Dictionary<string, object> response)
        {
            return State.Int(response["remove_type_id"]) != 0 ? (string)TalkSettings["removed_message"] : (string)response["message"];
        }

        /// <summary>ViewCommunityResponse / ViewChatResponse: the response (without its message) and its author as shown.</summary>
        Dictionary<string, object> ViewResponseOf(Dictionary<string, object> response, string authorKey)
        {
            var author = ViewUserOf((string)response[authorKey]);
            var bare = new Dictionary<string, object>(response);
            bare.Remove("message");
            return new Dictionary<string, object>
            {
                { "response", bare },
                { "author_user_name", author["nickname"] },
                { "icon_card_id", author["icon_card_id"] },
                { "icon_card_evolved", author["icon_card_evolved"] },
                { "icon_card_special", author["icon_card_special"] },
                { "message", ShownMessage(response) },
            };
        }

        [Route("communities")]
        Dictionary<string, object> Communities(Request request)
        {
            var followed = FollowedCommunityIds();
            return new Dictionary<string, object>
            {
                { "communities", State.MasterRows("communities").Select(CommunityOf).ToList() },
                { "following_communities", State.PlayerRows("user_communities") },
                { "last_responses", followed.Select(id => CommunityResponsesOf(id).LastOrDefault()).Where(r => r != null)
                    .Select(r => { var bare = new Dictionary<string, object>(r); bare.Remove("message"); return bare; }).ToList() },
            };
        }

        Dictionary<string, object> CommunityParam(Request request)
        {
            return FindById(State.MasterRows("communities"), "id", IntParam(request, "community_id") ?? 0);
        }

        [Route("communities/follow")]
        Dictionary<string, object> FollowCommunity(Request request)
        {
            var community = CommunityParam(request);
            if (community == null)
            {
                return Error("no such community");
            }
            if (FollowedCommunityIds().Contains(State.Int(community["id"])))
            {
                return Error("already following " + community["title"]);
            }
            State.AddPlayerRow("user_communities", new Dictionary<string, object>
            {
                { "user_id", TalkPlayerId }, { "community_id", community["id"] }, { "created_at", State.Now() }, { "updated_at", State.Now() },
            });
            return new Dictionary<string, object>();
        }

        [Route("communities/unfollow")]
        Dictionary<string, object> UnfollowCommunity(Request request)
        {
            var id = IntParam(request, "community_id") ?? 0;
            var rows = (List<object>)State.Player["user_communities"];
            if (rows.RemoveAll(r => State.Int(((Dictionary<string, object>)r)["community_id"]) == id) == 0)
            {
                return Error("not following community " + id);
            }
            return new Dictionary<string, object>();
        }

        [Route("communities/get_following_communities")]
        Dictionary<string, object> FollowingCommunities(Request request)
        {
            var views = FollowedCommunityIds().Select(id =>
            {
                var community = FindById(State.MasterRows("communities"), "id", id);
                var last = CommunityResponsesOf(id).LastOrDefault();
                var view = new Dictionary<string, object> { { "community", CommunityOf(community) } };
                if (last != null)
                {
                    view["last_response"] = ViewResponseOf(last, "user_id")["response"];
                    view["last_message"] = ShownMessage(last);
                }
                return (object)view;
            }).ToList();
            return new Dictionary<string, object> { { "following_communities", views } };
        }

        /// <summary>The page before the response "before", after the response "after", or the newest page.</summary>
        [Route("communities/get_responses")]
        Dictionary<string, object> CommunityResponses(Request request)
        {
            var community = CommunityParam(request);
            if (community == null)
            {
                return Error("no such community");
            }
            var responses = CommunityResponsesOf(State.Int(community["id"]));
            var pageSize = State.Int(TalkSettings["page_size"]);
            var before = TalkText(request, "before");
            var after = TalkText(request, "after");
            IEnumerable<Dictionary<string, object>> page;
            if (before != null)
            {
                page = responses.TakeWhile(r => (string)r["id"] != before).Reverse().Take(pageSize).Reverse();
            }
            else if (after != null)
            {
                page = responses.SkipWhile(r => (string)r["id"] != after).Skip(1).Take(pageSize);
            }
            else
            {
                page = responses.Skip(Math.Max(0, responses.Count - pageSize));
            }
            return new Dictionary<string, object> { { "responses", page.Select(r => (object)ViewResponseOf(r, "user_id")).ToList() } };
        }

        /// <summary>A posted text or stamp: empty text with no stamp, too long text or a locked stamp is refused.</summary>
        string CheckPost(Request request, out string message, out int stampId)
        {
            message = TalkText(request, "message") ?? "";
            stampId = IntParam(request, "stamp_id") ?? 0;
            if (stampId > 0)
            {
                var stamp = FindById(State.MasterRows("stamps"), "id", stampId);
                return stamp == null || (bool)stamp["locked"] ? "stamp " + stampId + " cannot be used" : null;
            }
            if (message.Length == 0)
            {
                return "the message is empty";
            }
            var max = State.Int(TalkSettings["max_message_length"]);
            return message.Length > max ? "the message is longer than " + max + " characters" : null;
        }

        [Route("communities/post")]
        Dictionary<string, object> PostToCommunity(Request request)
        {
            var community = CommunityParam(request);
            if (community == null)
            {
                return Error("no such community");
            }
            string message;
            int stampId;
            var refused = CheckPost(request, out message, out stampId);
            if (refused != null)
            {
                return Error(refused);
            }
            var id = State.Int(community["id"]);
            var responses = CommunityResponsesOf(id);
            var now = State.Now();
            ((List<object>)State.Master["community_responses"]).Add(new Dictionary<string, object>
            {
                { "community_id", id }, { "id", "cr-" + Guid.NewGuid().ToString("N") },
                { "order_num", responses.Count == 0 ? 1 : State.Int(responses.Last()["order_num"]) + 1 },
                { "user_id", TalkPlayerId }, { "stamp_id", stampId }, { "remove_type_id", 0 }, { "message", stampId > 0 ? "" : message },
                { "updated_at", now },
            });
            community["updated_at"] = now;

            var last = TalkText(request, "last_response_id");
            var newResponses = CommunityResponsesOf(id).SkipWhile(r => last != null && (string)r["id"] != last).Skip(last != null ? 1 : 0).ToList();
            return new Dictionary<string, object>
            {
                { "new_responses", newResponses.Select(r => (object)ViewResponseOf(r, "user_id")).ToList() },
                { "users", newResponses.Select(r => (string)r["user_id"]).Distinct().Select(u => (object)UserMapOf(u)).ToList() },
            };
        }

        [Route("communities/remove_response")]
        Dictionary<string, object> RemoveCommunityResponse(Request request)
        {
            var responseId = TalkText(request, "response_id");
            var response = CommunityResponsesOf(IntParam(request, "community_id") ?? 0).FirstOrDefault(r => (string)r["id"] == responseId);
            if (response == null || (string)response["user_id"] != TalkPlayerId)
            {
                return Error("only your own responses can be removed");
            }
            response["remove_type_id"] = 1;
            response["updated_at"] = State.Now();
            return new Dictionary<string, object> { { "response", ViewResponseOf(response, "user_id") } };
        }

        [Route("communities/get_stamps")]
        Dictionary<string, object> Stamps(Request request)
        {
            var now = DateTime.Now;
            return new Dictionary<string, object>
            {
                { "stamps", State.MasterRows("stamps").Where(s => !(bool)s["locked"] && State.Date(s["began_at"]) <= now).ToList() },
            };
        }

        // ---- friend chats ----

        static string RoomId(string a, string b)
        {
            return "room-" + string.Join("-", new[] { a, b }.OrderBy(x => x, StringComparer.Ordinal));
        }

        List<Dictionary<string, object>> RoomResponses(string roomId)
        {
            return State.PlayerRows("chat_responses").Where(r => (string)r["room_id"] == roomId).OrderBy(r => State.Int(r["order_num"])).ToList();
        }

        /// <summary>The room with a friend (or the chat sample's user); null (and the error) when the target is not a friend.</summary>
        string FriendRoom(Request request, out Dictionary<string, object> error)
        {
            var target = TalkText(request, "target_user_id");
            error = target != null && (FriendIdsOf(TalkPlayerId).Contains(target) || DebugChatUser(target)) ? null : Error("user " + target + " is not your friend");
            return error == null ? RoomId(TalkPlayerId, target) : null;
        }

        List<object> ChatViewsAfter(string roomId, string lastResponseId)
        {
            return RoomResponses(roomId).SkipWhile(r => lastResponseId != null && (string)r["id"] != lastResponseId)
                .Skip(lastResponseId != null ? 1 : 0).Select(r => (object)ViewResponseOf(r, "author_user_id")).ToList();
        }

        [Route("chats")]
        Dictionary<string, object> Chat(Request request)
        {
            Dictionary<string, object> error;
            var room = FriendRoom(request, out error);
            if (error != null)
            {
                return error;
            }
            var responses = RoomResponses(room);
            var pageSize = State.Int(TalkSettings["page_size"]);
            return new Dictionary<string, object>
            {
                { "responses", responses.Skip(Math.Max(0, responses.Count - pageSize)).Select(r => (object)ViewResponseOf(r, "author_user_id")).ToList() },
                { "max_message_length", TalkSettings["max_message_length"] },
            };
        }

        [Route("chats/get_messages")]
        Dictionary<string, object> ChatMessages(Request request)
        {
            Dictionary<string, object> error;
            var room = FriendRoom(request, out error);
            return error ?? new Dictionary<string, object> { { "responses", ChatViewsAfter(room, TalkText(request, "last_response_id")) } };
        }

        [Route("chats/post")]
        Dictionary<string, object> PostToChat(Request request)
        {
            Dictionary<string, object> error;
            var room = FriendRoom(request, out error);
            if (error != null)
            {
                return error;
            }
            string message;
            int stampId;
            var refused = CheckPost(request, out message, out stampId);
            if (refused != null)
            {
                return Error(refused);
            }
            var responses = RoomResponses(room);
            State.AddPlayerRow("chat_responses", new Dictionary<string, object>
            {
                { "room_id", room }, { "id", "ch-" + Guid.NewGuid().ToString("N") },
                { "order_num", responses.Count == 0 ? 1 : State.Int(responses.Last()["order_num"]) + 1 },
                { "author_user_id", TalkPlayerId }, { "stamp_id", stampId }, { "remove_type_id", 0 }, { "message", stampId > 0 ? "" : message },
                { "updated_at", State.Now() },
            });
            return new Dictionary<string, object> { { "responses", ChatViewsAfter(room, TalkText(request, "last_response_id")) } };
        }

        [Route("chats/remove_response")]
        Dictionary<string, object> RemoveChatResponse(Request request)
        {
            var responseId = TalkText(request, "response_id");
            var response = RoomResponses(TalkText(request, "room_id")).FirstOrDefault(r => (string)r["id"] == responseId);
            if (response == null || (string)response["author_user_id"] != TalkPlayerId)
            {
                return Error("only your own messages can be removed");
            }
            response["remove_type_id"] = 1;
            response["updated_at"] = State.Now();
            return new Dictionary<string, object> { { "response", ViewResponseOf(response, "author_user_id") } };
        }

        // ---- friendships ----

        [Route("friendships/get_friend_users")]
        Dictionary<string, object> FriendUsers(Request request)
        {
            var friends = FriendIdsOf(TalkPlayerId);
            return new Dictionary<string, object>
            {
                { "friend_users", friends.Select(id => (object)ViewUserOf(id)).ToList() },
                { "last_responses", friends
                    .Select(id => RoomResponses(RoomId(TalkPlayerId, id)).LastOrDefault(r => (string)r["author_user_id"] == id))
                    .Where(r => r != null).Select(r => (object)ViewResponseOf(r, "author_user_id")).ToList() },
            };
        }

        List<Dictionary<string, object>> FriendshipRequests()
        {
            return State.PlayerRows("friendship_requests");
        }

        Dictionary<string, object> PendingRequest(string requestorId, string requesteeId)
        {
            return FriendshipRequests().FirstOrDefault(r => (string)r["requestor_id"] == requestorId && (string)r["requestee_id"] == requesteeId);
        }

        [Route("friendships/get_recommend_users")]
        Dictionary<string, object> RecommendUsers(Request request)
        {
            var friends = FriendIdsOf(TalkPlayerId);
            var users = State.MasterRows("other_users").Select(u => (Dictionary<string, object>)u["user"])
                .Where(u => !friends.Contains((string)u["id"]) && PendingRequest(TalkPlayerId, (string)u["id"]) == null && PendingRequest((string)u["id"], TalkPlayerId) == null)
                .OrderByDescending(u => State.Date(u["logged_at"]))
                .Take(State.Int(TalkSettings["recommend_count"]));
            return new Dictionary<string, object> { { "view_users", users.Select(u => (object)ViewUserOf((string)u["id"])).ToList() } };
        }

        /// <summary>A keyword finds the user with that search id, or users whose nickname contains it.</summary>
        [Route("friendships/get_searched_users")]
        Dictionary<string, object> SearchedUsers(Request request)
        {
            var keyword = TalkText(request, "keyword") ?? "";
            var found = State.MasterRows("other_users")
                .Where(u => string.Equals((string)u["search_id"], keyword, StringComparison.OrdinalIgnoreCase)
                    || ((string)((Dictionary<string, object>)u["user"])["name"]).Contains(keyword))
                .Select(u => (object)ViewUserOf((string)((Dictionary<string, object>)u["user"])["id"])).ToList();
            return new Dictionary<string, object> { { "searched_view_users", found } };
        }

        [Route("friendships/post_request")]
        Dictionary<string, object> PostFriendRequest(Request request)
        {
            var target = TalkText(request, "requestee_id");
            var max = State.Int(TalkSettings["max_friend_count"]);
            string refused = null;
            if (target == null || target == TalkPlayerId || !UserExists(target)) refused = "no such user";
            else if (FriendIdsOf(TalkPlayerId).Contains(target)) refused = "already friends";
            else if (PendingRequest(TalkPlayerId, target) != null || PendingRequest(target, TalkPlayerId) != null) refused = "a request is already pending";
            else if (FriendIdsOf(TalkPlayerId).Count >= max || FriendIdsOf(target).Count >= max) refused = "the friend list is full";
            if (refused != null)
            {
                return Error(refused);
            }
            var now = State.Now();
            State.AddPlayerRow("friendship_requests", new Dictionary<string, object>
            {
                { "id", "fr-" + Guid.NewGuid().ToString("N") }, { "requestor_id", TalkPlayerId }, { "requestee_id", target },
                { "created_at", now }, { "updated_at", now },
            });
            return new Dictionary<string, object>();
        }

        Dictionary<string, object> RequestReply(IEnumerable<Dictionary<string, object>> requests, string userKey)
        {
            var list = requests.OrderByDescending(r => State.Date(r["created_at"])).ToList();
            return new Dictionary<string, object>
            {
                { "view_users", list.Select(r => (object)ViewUserOf((string)r[userKey])).ToList() },
                { "requests", list.Cast<object>().ToList() },
            };
        }

        /// <summary>Requests to the player, newest first; with "before", those older than that request.</summary>
        [Route("friendships/get_requestors")]
        Dictionary<string, object> Requestors(Request request)
        {
            var before = FriendshipRequests().FirstOrDefault(r => (string)r["id"] == TalkText(request, "before"));
            return RequestReply(FriendshipRequests().Where(r => (string)r["requestee_id"] == TalkPlayerId
                && (before == null || State.Date(r["created_at"]) < State.Date(before["created_at"]))), "requestor_id");
        }

        [Route("friendships/get_requestees")]
        Dictionary<string, object> Requestees(Request request)
        {
            return RequestReply(FriendshipRequests().Where(r => (string)r["requestor_id"] == TalkPlayerId), "requestee_id");
        }

        Dictionary<string, object> RequestParam(Request request)
        {
            var id = TalkText(request, "id");
            return FriendshipRequests().FirstOrDefault(r => (string)r["id"] == id && (string)r["requestee_id"] == TalkText(request, "requestee_id"));
        }

        void RemoveRequest(Dictionary<string, object> row)
        {
            ((List<object>)State.Player["friendship_requests"]).Remove(row);
        }

        [Route("friendships/accept_request")]
        Dictionary<string, object> AcceptFriendRequest(Request request)
        {
            var row = RequestParam(request);
            if (row == null || (string)row["requestee_id"] != TalkPlayerId)
            {
                return Error("no such request to you");
            }
            var requestor = (string)row["requestor_id"];
            var max = State.Int(TalkSettings["max_friend_count"]);
            if (FriendIdsOf(TalkPlayerId).Count >= max || FriendIdsOf(requestor).Count >= max)
            {
                return Error("the friend list is full");
            }
            RemoveRequest(row);
            SetFriendIds(TalkPlayerId, FriendIdsOf(TalkPlayerId).Append(requestor).ToList());
            SetFriendIds(requestor, FriendIdsOf(requestor).Append(TalkPlayerId).ToList());
            return new Dictionary<string, object>();
        }

        /// <summary>Declines a request to the player or cancels one the player sent.</summary>
        [Route("friendships/delete_request")]
        Dictionary<string, object> DeleteFriendRequest(Request request)
        {
            var row = RequestParam(request);
            if (row == null || ((string)row["requestee_id"] != TalkPlayerId && (string)row["requestor_id"] != TalkPlayerId))
            {
                return Error("no such request");
            }
            RemoveRequest(row);
            return new Dictionary<string, object>();
        }

        [Route("friendships/break_off")]
        Dictionary<string, object> BreakOffFriend(Request request)
        {
            var friend = TalkText(request, "friend_id");
            if (friend == null || !FriendIdsOf(TalkPlayerId).Contains(friend))
            {
                return Error("user " + friend + " is not your friend");
            }
            SetFriendIds(TalkPlayerId, FriendIdsOf(TalkPlayerId).Where(id => id != friend).ToList());
            SetFriendIds(friend, FriendIdsOf(friend).Where(id => id != TalkPlayerId).ToList());
            return new Dictionary<string, object>();
        }
    }
}
