/*
 * Describes a GET request that asks for albums filtered by one character, sending the given id
 * under the character_id key.
 */
namespace Lorderix.API.Albums
{
    public sealed class GetAlbumsByCharacterIdRequest : ServerRequest
    {
        public GetAlbumsByCharacterIdRequest(int characterId)
        {
            RequestParameter.Set("character_id", characterId);
        }
         
        public override string RequestPath { get { return "/albums/get_albums_by_character_id"; } }
        public override MethodType MethodType { get { return MethodType.GET; } }
    }
}
