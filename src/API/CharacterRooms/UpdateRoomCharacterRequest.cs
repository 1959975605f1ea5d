/*
 * Describes a POST request that sets the character shown in the room, sending character_id.
 */
namespace Lorderix.API.CharacterRooms
{
    public sealed class UpdateRoomCharacterRequest : ServerRequest
    {
        public UpdateRoomCharacterRequest(int characterId)
        {
            RequestParameter.Set("character_id", characterId);
        }

        /// <summary>
        /// Re-evaluated on each read: while the user is in the tutorial, the same parameters go to
        /// the tutorial's favorite-character registration endpoint instead.
        /// </summary>
        public override string RequestPath { 
            get { 
                if (GameKit.SingletonInstance<UserService>.SharedInstance.User.GameStatus.IsTutorial()) {
                    return "/tutorials/register_favorite_character";
                } else {
                    return "/character_rooms/update_room_character";
                }
            }
        }

        public override MethodType MethodType { get { return MethodType.POST; } }
    }
}
