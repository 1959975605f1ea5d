/*
 * Builds a POST to stories/unlock_sub_story_by_item that names both the story and the item, as the
 * integer parameters story_id and item_id.
 */
namespace Lorderix.API.Stories
{
    public sealed class UnlockSubStoryByItemRequest : ServerRequest
    {
        public UnlockSubStoryByItemRequest( int storyId, int itemId )
        {
            this.RequestParameter.Set( "story_id", storyId );
            this.RequestParameter.Set( "item_id", itemId );
        }

        public override string RequestPath
        {
            get { return "stories/unlock_sub_story_by_item"; }
        }

        public override MethodType MethodType
        {
            get { return MethodType.POST; }
        }
    }
}
