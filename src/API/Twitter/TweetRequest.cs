/*
 * Builds a POST to twitter/tweet that sends the given text unchanged under the text key.
 */
namespace Lorderix.API.Twitter
{
    public sealed class TweetRequest : ServerRequest
    {
        public TweetRequest( string text )
        {
            this.RequestParameter.Set( "text", text );
        }

        public override string RequestPath
        {
            get { return "twitter/tweet"; }
        }

        public override MethodType MethodType
        {
            get { return MethodType.POST; }
        }
    }
}
