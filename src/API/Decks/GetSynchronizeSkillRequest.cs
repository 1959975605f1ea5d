/*
 * Describes a GET to decks/get_synchronize_skill for the single card whose integer id is sent as
 * card_id.
 */
namespace Lorderix.API.Decks
{
    public class GetSynchronizeSkillRequest : ServerRequest
    {
        public GetSynchronizeSkillRequest (int cardId)
        {
            // No range check is made on the id.
            RequestParameter.Set ("card_id", cardId);
        }

        public override string RequestPath
        {
            get
            {
                return "decks/get_synchronize_skill";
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
