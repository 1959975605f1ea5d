/*
 * Describes a GET to decks/get_recommended_deck for one power type.
 */
namespace Lorderix.API.Decks
{
    public class GetRecommendedDeck : ServerRequest
    {
        public GetRecommendedDeck(BattleDeckPowerType powerType)
        {
            // The enum is cast to int, so power_type_id carries its numeric value, not its name.
            RequestParameter.Set("power_type_id", (int)powerType);
        }

        public override string RequestPath
        {
            get
            {
                return "decks/get_recommended_deck";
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
