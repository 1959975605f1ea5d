/*
 * Builds a GET to stories/get_chapter_tags for one chapter, passing chapterId as the integer
 * parameter chapter_id.
 */
namespace Lorderix.API.Stories
{
    public sealed class GetChapterTagsRequest : ServerRequest
    {
        public GetChapterTagsRequest( int chapterId)
        {
            this.RequestParameter.Set("chapter_id", chapterId);
        }

        public override string RequestPath
        {
            get { return "stories/get_chapter_tags"; }
        }

        public override MethodType MethodType
        {
            get { return MethodType.GET; }
        }
    }
}
