/*
 * Describes a parameterless GET to event/raid_missions/. The constructor holds only a placeholder
 * comment and adds nothing.
 */
namespace Lorderix.API.Events.RaidMissions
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
                return "event/raid_missions/";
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
