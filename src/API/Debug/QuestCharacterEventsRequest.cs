/*
 * Describes a parameterless debug GET to /debug/quests/character_events/. The returned path keeps
 * both its leading and trailing slash as written.
 */
namespace Lorderix.API.Debug
{
    public sealed class QuestCharacterEventsRequest : ServerRequest
    {
        public QuestCharacterEventsRequest()
        {
        }

        public override string RequestPath
        {
            get
            {
                return "/debug/quests/character_events/";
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
