/*
 * Parses a ranking page: the score rankings, the view users they mention, a lookup of those users
 * keyed by User.Id, and the total ranked user count.
 */
using System.Collections.Generic;
using System.Linq;

namespace Lorderix.API.Event.Rankings
{
    public sealed class GetRankingResponse : ServerResponse
    {
        private static class ValueKey
        {
            public const string ScoreRankings = "score_rankings";
            public const string ViewUsers = "view_users";
            public const string RankingUserCount = "ranking_user_count";
        }

        public List<UserEventScoreRanking> ScoreRankings { get; private set; }
        public List<Structures.ViewUser> ViewUsers { get; private set; }
        public Dictionary<string, Structures.ViewUser> ViewUsersMap { get; private set; }
        /// <summary>
        /// Taken from the response as sent, not counted from ScoreRankings.
        /// </summary>
        public int RankingUserCount { get; private set; }

        protected override void AfterInitialize(Dictionary<string, object> dictionary)
        {
            this.ScoreRankings = Entity.ConvertToList<UserEventScoreRanking>(dictionary.GetValue(ValueKey.ScoreRankings));
            this.ViewUsers = Entity.ConvertToList<Structures.ViewUser>(dictionary.GetValue(ValueKey.ViewUsers));
            // Built only after ViewUsers is assigned, since it enumerates that list. ToDictionary
            // throws ArgumentException if two view users share a User.Id.
            this.ViewUsersMap = ViewUsers.ToDictionary(a => a.User.Id, a => a);

            RankingUserCount = dictionary.GetValue<int>(ValueKey.RankingUserCount);
        }
    }
}
