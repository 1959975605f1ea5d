/*
 * Builds a GET to stories/get_unlock_sub_story_item and adds no parameters in its constructor.
 */
namespace Lorderix.API.Stories
{
    public sealed class GetUnlockSubStoryItemRequest : ServerRequest
    {
        public GetUnlockSubStoryItemRequest()
        {
        }

        public override string RequestPath
        {
            get { return "stories/get_unlock_sub_story_item"; }
        }

        public override MethodType MethodType
        {
            get { return MethodType.GET; }
        }
    }
}
