/*
 * Describes a debug GET to debug/lists/add_data that passes eight string values, one per key. They
 * cover a story, a daia amount, several point values and gacha, item and card ids.
 */
namespace Lorderix.API.Debug
{
    public sealed class DataAddRequest : ServerRequest
    {
        public DataAddRequest(string storyId, string daiaAmount, string impressPt, string cardExpPt, string gachaPt, string gachaId, string itemId, string cardId)
        {
            // Every value goes out as a string, even numeric-looking ones, and each key is set
            // whether or not its value is null or empty. impressPt is sent under impression_pt.
            RequestParameter.Set("story_id", storyId);
            RequestParameter.Set("daia_amount", daiaAmount);
            RequestParameter.Set("impression_pt", impressPt);
            RequestParameter.Set("card_exp_pt", cardExpPt);
            RequestParameter.Set("gacha_pt", gachaPt);
            RequestParameter.Set("gacha_id", gachaId);
            RequestParameter.Set("item_id", itemId);
            RequestParameter.Set("card_id", cardId);
        }

        public override string RequestPath
        {
            get
            {
                return "debug/lists/add_data";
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
