/*
 * Describes a parameterless POST to event/raid_missions/help_me. The constructor adds nothing, so
 * no mission id is set here.
 */
namespace Lorderix.API.Events.RaidMissions
{
    public sealed class HelpMeRequest : ServerRequest
    {
        public HelpMeRequest ()
        {
            // 編集可能パラメーター
        }

        public override string RequestPath
        {
            get
            {
                return "event/raid_missions/help_me";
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
