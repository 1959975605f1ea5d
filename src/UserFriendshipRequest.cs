/*
 * Concrete friendship request type; all of its members come from UserFriendshipRequestBase.
 */
namespace Lorderix
{
    public class UserFriendshipRequest : UserFriendshipRequestBase
    {
    }
}
