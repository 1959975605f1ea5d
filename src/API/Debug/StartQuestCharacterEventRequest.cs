/*
 * Describes a debug GET to debug/quests/start_character_event for one character event, identified
 * by the integer it sends.
 */
namespace Lorderix.API.Debug
{
    public sealed class StartQuestCharacterEventRequest : ServerRequest
    {
        public StartQuestCharacterEventRequest(int id)
        {
            // The argument is named id, but it goes out under the key character_event_id.
            RequestParameter.Set("character_event_id", id);
        }

        public override string RequestPath
        {
            get
            {
                return "debug/quests/start_character_event";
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
