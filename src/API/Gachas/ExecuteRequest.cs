/*
 * Describes a POST that runs a gacha a given number of times, either by ticket or not. While in
 * the tutorial it goes to a tutorial path.
 */
namespace Lorderix.API.Gachas
{
    public sealed class ExecuteRequest : ServerRequest
    {
        public ExecuteRequest(int gachaId, int executeCount, bool byTicket)
        {
            // 編集可能パラメーター
            RequestParameter.Set("gacha_id", gachaId);
            RequestParameter.Set("execute_count", executeCount);
            RequestParameter.Set("by_ticket", byTicket);
        }

        public override string RequestPath
        {
            get
            {
                // This is checked on each read of the path, not at construction, and it needs the
                // shared user and its game status to be set.
                if (UserService.SharedInstance.User.GameStatus.IsTutorial())
                {
                    return "/tutorials/execute_gacha";
                }

                return "/gachas/execute";
            }
        }

         public override MethodType MethodType
        {
            get
            {
                return MethodType.POST;
            }
        }
    }
}
