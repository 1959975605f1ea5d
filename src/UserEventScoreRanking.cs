/*
 * Concrete event score ranking type; all of its members come from its base.
 */
namespace Lorderix
{
    public class UserEventScoreRanking: UserEventScoreRankingBase
    {
    }
}
