/*
 * Builds a POST to twitter/tweet_with_photo; this class sets only the text parameter and attaches
 * no image data.
 */
namespace Lorderix.API.Twitter
{
    public sealed class TweetWithPhotoRequest : ServerRequest
    {
        public TweetWithPhotoRequest( string text )
        {
            this.RequestParameter.Set( "text", text );
        }

        public override string RequestPath
        {
            get { return "twitter/tweet_with_photo"; }
        }

        public override MethodType MethodType
        {
            get { return MethodType.POST; }
        }
    }
}
