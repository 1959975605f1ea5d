/*
 * Concrete user community type; all of its members come from UserCommunityBase.
 */
namespace Lorderix
{
    public class UserCommunity : UserCommunityBase
    {
    }
}
