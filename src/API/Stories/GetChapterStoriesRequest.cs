/*
 * Builds a GET to stories/get_chapter_stories for one chapter, sending its id as the integer
 * parameter chapter_id.
 */
namespace Lorderix.API.Stories
{
    public sealed class GetChapterStoriesRequest : ServerRequest
    {
        public GetChapterStoriesRequest( int chapterId )
        {
            this.RequestParameter.Set( "chapter_id", chapterId );
        }

        public override string RequestPath
        {
            get { return "stories/get_chapter_stories"; }
        }

        public override MethodType MethodType
        {
            get { return MethodType.GET; }
        }
    }
}
