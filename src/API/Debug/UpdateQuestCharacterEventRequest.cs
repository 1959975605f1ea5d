/*
 * Describes a debug GET to debug/quests/update_character_event that sends a character event id
 * together with a selection key string.
 */
namespace Lorderix.API.Debug
{
    public sealed class UpdateQuestCharacterEventRequest : ServerRequest
    {
        public UpdateQuestCharacterEventRequest(int id, string selectionKey)
        {
            RequestParameter.Set("character_event_id", id);
            // selectionKey is set as given, with no null or empty check.
            RequestParameter.Set("selection_key", selectionKey);
        }

        public override string RequestPath
        {
            get
            {
                return "debug/quests/update_character_event";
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
