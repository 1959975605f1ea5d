/*
 * Describes a parameterless debug GET to /debug/quests/touch_events/. The returned path keeps both
 * its leading and trailing slash as written.
 */
namespace Lorderix.API.Debug
{
    public sealed class QuestTouchEventsRequest : ServerRequest
    {
        public QuestTouchEventsRequest()
        {
        }

        public override string RequestPath
        {
            get
            {
                return "/debug/quests/touch_events/";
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
