/*
 * Concrete user friendship type; all of its members come from UserFriendshipBase.
 */
namespace Lorderix
{
    public class UserFriendship : UserFriendshipBase
    {
    }
}
