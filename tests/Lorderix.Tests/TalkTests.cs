/*
 * Tests the talk screens: the community list, friend chat, following communities and posting in
 * them, friend search and requests, profiles, removing messages, stamps and declining requests.
 * Talk opens from the header menu and waits until at least one community row exists. Rows reads
 * the direct children of a list's scroll content, inactive ones included. Part and Click find a
 * row's parts by name anywhere under the row. Table turns a list held in server state into
 * dictionaries, so assertions can check what the server saved.
 */
using System.Collections.Generic;
using System.Linq;
using Lorderix.Talks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Lorderix.Tests
{
    /// <summary>Talk: friends and chat, communities, friend search and requests, user profiles.</summary>
    public class TalkTests
    {
        /// <summary>From the home screen, the header menu's talk item: the community list appears.</summary>
        static TalkController Talk(Game game)
        {
            game.HeaderMenu().OnClickedTalkButton();
            // Waits for community rows, not just the controller, so callers can use the list
            // straight away.
            game.WaitFor(() => Game.Find<TalkController>() != null && Rows<CommunityListItem>(Game.Find<TalkController>(), "_communityListView").Any());
            return Game.Find<TalkController>();
        }

        /// <summary>
        /// The rows of a list under the talk screen (children of its scroll content). Inactive ones count too:
        /// with no prefab, a row's text "box" the code hides (text.transform.parent) is the row itself.
        /// </summary>
        static List<T> Rows<T>(Component root, string list) where T : Component
        {
            // A null list means the root itself holds the scroll view. Passing true to
            // GetComponentInChildren lets a list that is currently hidden still be found.
            var content = (list == null ? root.transform : root.transform.Find(list)).GetComponentInChildren<ScrollRect>(true).content;
            // GetComponents: a placeholder row asked for a component it lacks would get one added.
            return Enumerable.Range(0, content.childCount).Select(i => content.GetChild(i).GetComponents<Component>().OfType<T>().FirstOrDefault())
                .Where(row => row).ToList();
        }

        /// <summary>A child of the row by name, wherever the code has moved it.</summary>
        static GameObject Part(Component row, string name)
        {
            // Searches every descendant, inactive ones included, so a hidden remove button is
            // still found. First throws if no part has that name.
            return row.GetComponentsInChildren<Transform>(true).First(t => t.name == name).gameObject;
        }

        static void Click(Component row, string button)
        {
            Part(row, button).GetComponent<Button>().onClick.Invoke();
        }

        static List<Dictionary<string, object>> Table(Dictionary<string, object> source, string table)
        {
            // Each entry of the list is cast to a dictionary, so a missing table or a row of
            // another type throws.
            return ((List<object>)source[table]).Cast<Dictionary<string, object>>().ToList();
        }

        [Fact]
        public void AMessagePostedToAFriendAppearsInTheChat()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    var talk = Talk(game);
                    talk.OnClickedUpperMenuFriendListToggle(true);
                    // Two friends are expected. The chosen friend's row shows a shortened last
                    // message and an unread mark.
                    game.WaitFor(() => Rows<FriendListItem>(talk, "_friendListView").Count == 2);
                    var haruka = Rows<FriendListItem>(talk, "_friendListView").Single(row => Game.Text(row, "_friendNameText") == "ハルカ");
                    Assert.Equal("今度のイベント一緒に頑...", Game.Text(haruka, "_lastPostMessageTextBadge/_lastPostMessageText"));
                    Assert.True(haruka.transform.Find("_unreadMark").gameObject.activeSelf);

                    Click(haruka, "_showChatButton");
                    var chat = talk.transform.Find("_friendChatView").GetComponent<FriendChatView>();
                    // The chat starts with three responses. Posting adds a fourth, which the
                    // server saves last in chat_responses with that room's id.
                    game.WaitFor(() => Rows<Response>(talk, "_friendChatView").Count == 3);
                    Assert.Equal("ハルカ", Game.Text(chat, "_roomTitle"));

                    chat.transform.Find("_inputField").GetComponent<InputField>().text = "また明日！";
                    chat.OnClickedPostButton();
                    game.WaitFor(() => Rows<Response>(talk, "_friendChatView").Count == 4);
                    Assert.Equal("また明日！", Game.Text(Rows<Response>(talk, "_friendChatView").Last(), "_message"));
                    var saved = Table(game.Server.State.Player, "chat_responses").Last();
                    Assert.Equal("また明日！", saved["message"]);
                    Assert.Equal("room-10001-20001", saved["room_id"]);

                    // back from the open chat (the one chat view the list opened): the friend list again
                    talk.OnClickedBackButton();
                    // Back closes the chat and fetches the friend list again, making a second
                    // get_friend_users request.
                    game.WaitFor(() => game.Server.Requests.Count(r => r.Path == "friendships/get_friend_users") == 2);
                    Assert.False(chat.gameObject.activeSelf);
                    Assert.True(Game.Find<TalkController>() != null && talk.transform.Find("_friendListView").gameObject.activeInHierarchy);
                    // read now: no mark on her row
                    game.WaitFor(() => !Rows<FriendListItem>(talk, "_friendListView").Single(row => Game.Text(row, "_friendNameText") == "ハルカ").transform.Find("_unreadMark").gameObject.activeSelf);
                }
            });
        }

        [Fact]
        public void FollowingACommunityAddsItToTheFollowedListWhereItsPostsCanBeReadAndAnswered()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    var talk = Talk(game);
                    // The community's name is listed with "(2)". Following it shows the following
                    // image and adds a user_communities row for community 1.
                    var square = Rows<CommunityListItem>(talk, "_communityListView").Single(row => Game.Text(row, "_communityName") == "雑談広場(2)");
                    Assert.False(square.transform.Find("_followingImageObject").gameObject.activeSelf);
                    Click(square, "_followButton");
                    game.WaitFor(() => square.transform.Find("_followingImageObject").gameObject.activeSelf);
                    Assert.Contains(Table(game.Server.State.Player, "user_communities"), row => (int)row["community_id"] == 1);

                    talk.OnClickedUpperMenuFollowedCommunityListToggle(true);
                    // The followed list now has two rows. Here the same community is listed by its
                    // plain name.
                    game.WaitFor(() => Rows<FollowCommunityListItem>(talk, "_followCommunityListView").Count == 2);
                    var followed = Rows<FollowCommunityListItem>(talk, "_followCommunityListView").Single(row => Game.Text(row, "_name") == "雑談広場");
                    Click(followed, "_showCommunityChatButton");
                    var community = talk.transform.Find("_communityView").GetComponent<CommunityView>();
                    game.WaitFor(() => Rows<Response>(talk, "_communityView").Count == 2);
                    Assert.Equal("こんにちは！はじめまして", Game.Text(Rows<Response>(talk, "_communityView")[0], "_message"));

                    community.transform.Find("_inputField").GetComponent<InputField>().text = "よろしくお願いします";
                    community.OnClickedPostButton();
                    game.WaitFor(() => Rows<Response>(talk, "_communityView").Count == 3);
                    Assert.Equal("よろしくお願いします", Game.Text(Rows<Response>(talk, "_communityView")[2], "_message"));

                    talk.OnClickedUpperMenuCommunityListToggle(true);
                    // Back on the community list the name reads "(3)", which matches the three
                    // responses after the post.
                    game.WaitFor(() => Rows<CommunityListItem>(talk, "_communityListView").Any(row => Game.Text(row, "_communityName") == "雑談広場(3)"));
                }
            });
        }

        [Fact]
        public void AUserFoundByKeywordGetsARequestAndAReceivedRequestIsAccepted()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    var talk = Talk(game);
                    talk.OnClickedUpperMenuFriendSearchToggle(true);
                    var search = talk.transform.Find("_friendSearchView").GetComponent<FriendSearchView>();
                    // A keyword search must give exactly one result, the expected user. Pressing
                    // its button sends a request, and the server stores it with requestee 20005.
                    search.transform.Find("_inputKeyWord").GetComponent<InputField>().text = "N4T5K1I5";
                    search.OnClickedSearchButton(true);
                    game.WaitFor(() => Rows<FriendSearchResultItem>(talk, "_friendSearchView").Count(row => Game.Text(row, "_name") == "ナツキ") == 1
                        && Rows<FriendSearchResultItem>(talk, "_friendSearchView").Count == 1);
                    Click(Rows<FriendSearchResultItem>(talk, "_friendSearchView")[0], "_button");
                    game.WaitFor(() => Game.Dialog() != null);
                    Assert.Equal("フレンド申請を送りました", Game.Text(Game.Dialog(), "_message"));
                    Assert.Contains(Table(game.Server.State.Player, "friendship_requests"), r => (string)r["requestee_id"] == "20005");

                    talk.OnClickedUpperMenuApplyToggle(true);
                    game.WaitFor(() => Rows<RequestorListItem>(talk, "_applyListView").Count == 1);
                    // The one received request is accepted, which empties the list and adds 20003
                    // to friend_ids.
                    Click(Rows<RequestorListItem>(talk, "_applyListView")[0], "_yesButton");
                    game.WaitFor(() => Rows<RequestorListItem>(talk, "_applyListView").Count == 0);
                    Assert.Contains("20003", (List<object>)game.Server.State.Player["friend_ids"]);
                }
            });
        }

        [Fact]
        public void AFriendsProfileShowsTheirLevelAndBreakingOffEndsTheFriendship()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    var talk = Talk(game);
                    talk.OnClickedUpperMenuFriendListToggle(true);
                    game.WaitFor(() => Rows<FriendListItem>(talk, "_friendListView").Count == 2);
                    Rows<FriendListItem>(talk, "_friendListView").Single(row => Game.Text(row, "_friendNameText") == "ソウタ").OnClickedUserProfileButton();
                    // The wait also needs the level text to read 8, so the profile's data is shown
                    // before the other fields are read.
                    game.WaitFor(() => Game.Find<UserProfileController>() != null && Game.Text(Game.Find<UserProfileController>(), "_levelText") == "8");
                    var profile = Game.Find<UserProfileController>();
                    Assert.Equal("S0U0T2A2", Game.Text(profile, "_userIdText"));
                    Assert.Equal("2/30", Game.Text(profile, "_friendCountText"));
                    Assert.True(profile.transform.Find("_friendBreakOffButton").gameObject.activeSelf);
                    // the leader's card, a web image, loads as a texture
                    var leader = profile.transform.Find("_leaderCardImage").GetComponent<AsyncImageLoader>();
                    // The leader card image is loaded asynchronously, so the wait needs ImageAsset
                    // set before the RawImage texture is checked.
                    game.WaitFor(() => leader.ImageAsset != null);
                    Assert.NotNull(leader.GetComponent<RawImage>().texture);

                    // After breaking off is confirmed, the friend-request button appears, the
                    // count drops from 2/30 to 1/30, and 20002 leaves friend_ids.
                    profile.OnClickedBreakOffButton();
                    game.WaitFor(() => Game.Dialog() != null);
                    Game.Dialog().OnClickedSubmitButton();
                    game.WaitFor(() => profile.transform.Find("_friendRequestButton").gameObject.activeSelf);
                    Assert.Equal("1/30", Game.Text(profile, "_friendCountText"));
                    Assert.DoesNotContain("20002", (List<object>)game.Server.State.Player["friend_ids"]);
                }
            });
        }

        [Fact]
        public void OnlyYourOwnChatMessagesCanBeRemoved()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    var talk = Talk(game);
                    talk.OnClickedUpperMenuFriendListToggle(true);
                    game.WaitFor(() => Rows<FriendListItem>(talk, "_friendListView").Count == 2);
                    Click(Rows<FriendListItem>(talk, "_friendListView").Single(row => Game.Text(row, "_friendNameText") == "ハルカ"), "_showChatButton");
                    game.WaitFor(() => Rows<Response>(talk, "_friendChatView").Count == 3);
                    var rows = Rows<Response>(talk, "_friendChatView");
                    // The first response has no remove button and the second has one, showing only
                    // your own message can be removed.
                    Assert.False(Part(rows[0], "_removeButton").activeSelf);
                    Assert.True(Part(rows[1], "_removeButton").activeSelf);

                    Click(rows[1], "_removeButton");
                    // rows[1] still points at the same row object, so the wait sees its remove
                    // button hide. The server marks ch-0002 with remove_type_id 1.
                    game.WaitFor(() => !Part(rows[1], "_removeButton").activeSelf);
                    Assert.Equal("このメッセージは削除されました", Game.Text(rows[1], "_message"));
                    Assert.Equal(1, Table(game.Server.State.Player, "chat_responses").Single(r => (string)r["id"] == "ch-0002")["remove_type_id"]);
                }
            });
        }

        [Fact]
        public void AStampChosenFromTheUnlockedStampsIsPostedToTheCommunity()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    var talk = Talk(game);
                    Click(Rows<CommunityListItem>(talk, "_communityListView").Single(row => Game.Text(row, "_communityName") == "攻略相談室(1)"), "_showCommunityButton");
                    var community = talk.transform.Find("_communityView").GetComponent<CommunityView>();
                    game.WaitFor(() => Rows<Response>(talk, "_communityView").Count == 1);

                    // Opens the stamp list and waits for its two stamp rows. This Rows call passes
                    // null, because the stamp list's scroll view sits under the stamp view itself.
                    community.OnClickedStampButton();
                    var stamps = talk.transform.Find("_stampListView").GetComponent<StampListView>();
                    game.WaitFor(() => Rows<StampListItem>(stamps, null).Count == 2);
                    // back closes the stamp list first, the community stays
                    talk.OnClickedBackButton();
                    Assert.False(stamps.isActiveAndEnabled);
                    Assert.True(community.isActiveAndEnabled);
                    community.OnClickedStampButton();
                    game.WaitFor(() => stamps.isActiveAndEnabled && Rows<StampListItem>(stamps, null).Count == 2);
                    // Choosing the second stamp opens a check popup. Posting from it adds one
                    // response that shows the stamp and has an empty message.
                    Click(Rows<StampListItem>(stamps, null)[1], "_selectButton");
                    Assert.True(stamps.transform.Find("_checkPopup").gameObject.activeSelf);
                    stamps.OnClickedCheckPopupPost();

                    game.WaitFor(() => Rows<Response>(talk, "_communityView").Count == 2);
                    var posted = Rows<Response>(talk, "_communityView")[1];
                    Assert.True(Part(posted, "_rightStamp").activeSelf);
                    Assert.Equal("", Game.Text(posted, "_message"));
                    // The last community response saved by the server must carry stamp_id 2.
                    Assert.Equal(2, game.Server.State.MasterRows("community_responses").Last()["stamp_id"]);
                }
            });
        }

        [Fact]
        public void DecliningARequestRemovesItWithoutMakingFriends()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    var talk = Talk(game);
                    talk.OnClickedUpperMenuApplyToggle(true);
                    game.WaitFor(() => Rows<RequestorListItem>(talk, "_applyListView").Count == 1);
                    // The no button asks for confirmation. Once confirmed, the request is gone
                    // from the list and from the server, and 20003 is not added to friend_ids.
                    Click(Rows<RequestorListItem>(talk, "_applyListView")[0], "_noButton");
                    game.WaitFor(() => Game.Dialog() != null);
                    Game.Dialog().OnClickedSubmitButton();
                    game.WaitFor(() => Rows<RequestorListItem>(talk, "_applyListView").Count == 0);
                    Assert.DoesNotContain(Table(game.Server.State.Player, "friendship_requests"), r => (string)r["requestor_id"] == "20003");
                    Assert.DoesNotContain("20003", (List<object>)game.Server.State.Player["friend_ids"]);
                }
            });
        }
    }
}
