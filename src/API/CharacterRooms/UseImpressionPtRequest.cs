/*
 * Describes a POST request that spends impression points to raise a character to the level given
 * as to_level.
 */
namespace Lorderix.API.CharacterRooms
{
    public sealed class UseImpressionPtRequest : ServerRequest
    {
        public UseImpressionPtRequest(int characterId, int toLevel)
        {
            RequestParameter.Set("character_id", characterId);
            RequestParameter.Set("to_level", toLevel);
        }
         
        /// <summary>
        /// Picks the endpoint from the user's tutorial state each time it is read, so the URL can
        /// differ between two reads of the same request; the parameters are identical for both.
        /// </summary>
        public override string RequestPath { 
        
        get { 
                if (GameKit.SingletonInstance<UserService>.SharedInstance.User.GameStatus.IsTutorial()) {
                    return "/tutorials/use_impression_pt";
                } else {
                    return "/character_rooms/use_impression_pt";
                }
            }
        }
        
        public override MethodType MethodType { get { return MethodType.POST; } }
    }
}
