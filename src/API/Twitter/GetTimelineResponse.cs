/*
 * Converts the timeline's tweet list and records the id of its last tweet.
 */
using System.Collections.Generic;
using System.Linq;
using MiniJSON;

namespace Lorderix.API.Twitter
{
    public sealed class GetTimelineResponse : ServerResponse
    {
        private static class ValueKey
        {
            public static readonly string Tweets = "tweets";
        }

        public GetTimelineResponse() : base() { }

        public List<Tweet> Tweets { get; private set; }
        public string OldestId { get; private set; }

        protected override void AfterInitialize(Dictionary<string, object> dictionary)
        {
            Tweets = Entity.ConvertToList<Tweet>(dictionary.GetValue(GetTimelineResponse.ValueKey.Tweets));
            // OldestId takes the Id of the last tweet in the order received and stays null when
            // the list is empty.
            if (Tweets.Count > 0) {
                OldestId = Tweets.Last().Id;
            }
        }
    }
}
