/*
 * Builds a GET to stories/get_character_stories for one character, sending character_id and the
 * StoryType, cast to int, under story_type_id.
 */
namespace Lorderix.API.Stories
{
    public sealed class GetCharacterStoriesRequest : ServerRequest
    {
        public GetCharacterStoriesRequest( int characterId, StoryType storyType )
        {
            this.RequestParameter.Set( "character_id", characterId );
            this.RequestParameter.Set( "story_type_id", ( int )storyType );
        }

        public override string RequestPath
        {
            get { return "stories/get_character_stories"; }
        }

        public override MethodType MethodType
        {
            get { return MethodType.GET; }
        }
    }
}
