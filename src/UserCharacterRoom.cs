/*
 * Concrete user character room type; all of its members come from UserCharacterRoomBase.
 */
namespace Lorderix
{
    public sealed class UserCharacterRoom : UserCharacterRoomBase
    {
    }
}
