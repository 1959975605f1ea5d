/*
 * Photo tweet response with no extra fields; TweetResponse reads TweetResult.
 */
namespace Lorderix.API.Twitter
{
    public sealed class TweetWithPhotoResponse : TweetResponse
    {
        public TweetWithPhotoResponse() : base() { }
    }
}
