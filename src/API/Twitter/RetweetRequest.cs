/*
 * Builds a POST to twitter/retweet that sends the given tweet id string as the tweet_id parameter.
 */
namespace Lorderix.API.Twitter
{
    public sealed class RetweetRequest : ServerRequest
    {
        public RetweetRequest( string tweetId )
        {
            this.RequestParameter.Set( "tweet_id", tweetId );
        }

        public override string RequestPath
        {
            get { return "twitter/retweet"; }
        }

        public override MethodType MethodType
        {
            get { return MethodType.POST; }
        }
    }
}
