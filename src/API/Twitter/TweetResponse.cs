/*
 * Base class for tweet responses that converts the "result" value into a TweetResult; the retweet
 * and photo-tweet responses inherit this parsing unchanged.
 */
using System.Collections.Generic;

namespace Lorderix.API.Twitter
{
    public class TweetResponse : ServerResponse
    {
        private static class ValueKey
        {
            public const string Result = "result";
        }

        public TweetResponse() : base() { }

        public TweetResult TweetResult { get; private set; }

        protected override void AfterInitialize(Dictionary<string, object> dictionary)
        {
            this.TweetResult = Entity.ConvertTo<TweetResult>(dictionary.GetValue(ValueKey.Result));
        }
    }
}
