/*
 * Parses the around-self ranking response into typed properties: the score rankings, the view
 * users they refer to, a lookup of those users keyed by id, and the paging figures.
 * AfterInitialize reads each value from the response dictionary and stores it in a property that
 * only this class can set.
 */
using System.Linq;
using System.Collections.Generic;

namespace Lorderix.API.Event.Rankings
{
    public sealed class GetRankingAroundSelfResponse : ServerResponse
    {
        private static class ValueKey
        {
            public const string ScoreRankings = "score_rankings";
            public const string ViewUsers = "view_users";
            public const string RankingUserCount = "ranking_user_count";
            public const string RankingPage = "ranking_page";
            public const string SelfRankingPosition = "self_ranking_position";
        }

        public List<UserEventScoreRanking> ScoreRankings { get; private set; }
        public List<Structures.ViewUser> ViewUsers { get; private set; }
        /// <summary>
        /// Built from ViewUsers and keyed by each user's User.Id, so a ranking row can find its
        /// user by id.
        /// </summary>
        public Dictionary<string, Structures.ViewUser> ViewUsersMap { get; private set; }
        public int RankingUserCount { get; private set; }
        public int RankingPage { get; private set; }
        public float SelfRankingPosition { get; private set; }

        protected override void AfterInitialize(Dictionary<string, object> dictionary)
        {
            ScoreRankings = Entity.ConvertToList<UserEventScoreRanking>(dictionary.GetValue(ValueKey.ScoreRankings));
            ViewUsers = Entity.ConvertToList<Structures.ViewUser>(dictionary.GetValue(ValueKey.ViewUsers));
            // This line has to run after ViewUsers is assigned, because it enumerates that list.
            // ToDictionary throws ArgumentException if two view users share a User.Id.
            ViewUsersMap = ViewUsers.ToDictionary(a => a.User.Id, a => a);

            RankingUserCount = dictionary.GetValue<int>(ValueKey.RankingUserCount);
            RankingPage = dictionary.GetValue<int>(ValueKey.RankingPage);
            SelfRankingPosition = dictionary.GetValue<float>(ValueKey.SelfRankingPosition);
        }
    }
}
