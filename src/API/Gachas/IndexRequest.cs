/*
 * Describes a GET for the gacha list. It goes to a tutorial path while in the tutorial and to
 * /gachas/ otherwise.
 */
namespace Lorderix.API.Gachas
{
    public sealed class IndexRequest : ServerRequest
    {
        public IndexRequest ()
        {
            // 編集可能パラメーター
        }

        public override string RequestPath
        {
            get
            {
                // The choice is made on each read of the path, not at construction.
                if (UserService.SharedInstance.User.GameStatus.IsTutorial())
                {
                    return "/tutorials/get_gacha_list/";
                }
                return "/gachas/";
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
