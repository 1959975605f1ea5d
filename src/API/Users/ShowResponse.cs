/*
 * Reads the data for showing one user: the target user, nickname, friend counts and limit, search
 * id, deck and two friendship flags. Entity values go through Entity.ConvertTo and plain values
 * through GetValue, each from its own key.
 */
using System.Collections.Generic;
using Lorderix.Structures;

namespace Lorderix.API.Users
{
    public sealed class ShowResponse : ServerResponse
    {
        private static class ValueKey
        {
            public const string TargetUser = "target_user";
            public const string TargetUserNickname = "target_user_nickname";
            public const string TargetUserFriendCount = "target_user_friend_count";
            public const string FriendCount = "friend_count";
            public const string MaxFriendCount = "max_friend_count";
            public const string SearchId = "search_id";
            public const string Deck = "deck";
            public const string MyFriend = "my_friend";
            public const string FriendRequested = "friend_requested";
        }

        public ShowResponse() : base() { }

        public User TargetUser { get; private set; }
        public string TargetUserNickname { get; private set; }
        /// <summary>
        /// TargetUserFriendCount, FriendCount and MaxFriendCount come from three separate keys, so
        /// the target user's count is held apart from the other two and none is derived from
        /// another.
        /// </summary>
        public int TargetUserFriendCount { get; private set; }
        public int FriendCount { get; private set; }
        public int MaxFriendCount { get; private set; }
        public string SearchId { get; private set; }
        public ViewDeck Deck { get; private set; }
        /// <summary>
        /// MyFriend and FriendRequested are independent booleans read from separate keys, so any
        /// combination of the two can arrive.
        /// </summary>
        public bool MyFriend { get; private set; }
        public bool FriendRequested { get; private set; }

        protected override void AfterInitialize(Dictionary<string, object> dictionary)
        {
            // Assignments are independent of one another, so adding a field only needs a new key
            // constant, a property and one line here.
            this.TargetUser = Entity.ConvertTo<User>(dictionary.GetValue(ValueKey.TargetUser));
            this.TargetUserNickname = dictionary.GetValue<string>(ValueKey.TargetUserNickname);
            this.TargetUserFriendCount = dictionary.GetValue<int>(ValueKey.TargetUserFriendCount);
            this.FriendCount = dictionary.GetValue<int>(ValueKey.FriendCount);
            this.MaxFriendCount = dictionary.GetValue<int>(ValueKey.MaxFriendCount);
            this.SearchId = dictionary.GetValue<string>(ValueKey.SearchId);
            this.Deck = Entity.ConvertTo<ViewDeck>(dictionary.GetValue(ValueKey.Deck));
            this.MyFriend = dictionary.GetValue<bool>(ValueKey.MyFriend);
            this.FriendRequested = dictionary.GetValue<bool>(ValueKey.FriendRequested);
        }
    }
}
