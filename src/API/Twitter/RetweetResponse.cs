/*
 * Reuses TweetResponse parsing, so the "result" value becomes TweetResult.
 */
namespace Lorderix.API.Twitter
{
    public sealed class RetweetResponse : TweetResponse
    {
        public RetweetResponse() : base() { }
    }
}
