/*
 * Concrete impression point type; all of its members come from UserImpressionPtBase.
 */
namespace Lorderix
{
    public class UserImpressionPt : UserImpressionPtBase
    {
    }
}
