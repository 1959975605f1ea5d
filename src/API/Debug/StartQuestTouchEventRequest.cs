/*
 * Describes a debug GET to debug/quests/start_touch_event for one touch event, identified by the
 * integer it sends.
 */
namespace Lorderix.API.Debug
{
    public sealed class StartQuestTouchEventRequest : ServerRequest
    {
        public StartQuestTouchEventRequest(int id)
        {
            // The argument is named id, but it goes out under the key touch_event_id.
            RequestParameter.Set("touch_event_id", id);
        }

        public override string RequestPath
        {
            get
            {
                return "debug/quests/start_touch_event";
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
