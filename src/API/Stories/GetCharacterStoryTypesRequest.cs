/*
 * Builds a GET to stories/get_character_story_types for a single character, sending its id as the
 * integer parameter character_id.
 */
namespace Lorderix.API.Stories
{
    public sealed class GetCharacterStoryTypesRequest : ServerRequest
    {
        public GetCharacterStoryTypesRequest( int characterId )
        {
            this.RequestParameter.Set( "character_id", characterId );
        }

        public override string RequestPath
        {
            get { return "stories/get_character_story_types"; }
        }

        public override MethodType MethodType
        {
            get { return MethodType.GET; }
        }
    }
}
