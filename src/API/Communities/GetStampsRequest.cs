/*
 * Describes a GET to communities/get_stamps with no parameters. The constructor body holds only a
 * placeholder comment, so nothing is added to the parameter set.
 */
namespace Lorderix.API.Communities
{
    public sealed class GetStampsRequest : ServerRequest
    {
        public GetStampsRequest ()
        {
            // 編集可能パラメーター
        }

        public override string RequestPath
        {
            get
            {
                return "communities/get_stamps";
            }
        }

         public override MethodType MethodType
        {
            get
            {
                return MethodType.GET;
            }
        }
    }
}
