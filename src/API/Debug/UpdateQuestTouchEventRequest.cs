/*
 * Describes a debug GET to debug/quests/update_touch_event that sends a touch event id together
 * with the touched part string.
 */
namespace Lorderix.API.Debug
{
    public sealed class UpdateQuestTouchEventRequest : ServerRequest
    {
        public UpdateQuestTouchEventRequest(int id, string touchedPart)
        {
            RequestParameter.Set("touch_event_id", id);
            // touchedPart is set as given, with no null or empty check.
            RequestParameter.Set("touched_part", touchedPart);
        }

        public override string RequestPath
        {
            get
            {
                return "debug/quests/update_touch_event";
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
