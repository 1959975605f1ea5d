/*
 * Builds a GET to twitter/get_timeline; max_id is sent only when it is non-null and non-empty, so
 * a null or empty value leaves it out.
 */
using System;


namespace Lorderix.API.Twitter
{
    public sealed class GetTimelineRequest : ServerRequest
    {
        public GetTimelineRequest( string max_id )
        {
            if ( !String.IsNullOrEmpty( max_id ) ) {
                this.RequestParameter.Set( "max_id", max_id );
            }
        }

        public override string RequestPath
        {
            get { return "twitter/get_timeline"; }
        }

        public override MethodType MethodType
        {
            get { return MethodType.GET; }
        }
    }
}
