/*
 * Describes a POST request that spends experience points on a card, sending card_id and exp.
 */
namespace Lorderix.API.Cards
{
    public sealed class ConsumeCardExpPtRequest : ServerRequest
    {
        public ConsumeCardExpPtRequest(int cardId, int exp)
        {
            RequestParameter.Set("card_id", cardId);
            RequestParameter.Set("exp", exp);
        }
         
        /// <summary>
        /// The path follows the user's tutorial state at the moment RequestPath or URL is read, not
        /// when the request was built; both endpoints get the same parameters.
        /// </summary>
        public override string RequestPath { 
            get {
                if (GameKit.SingletonInstance<UserService>.SharedInstance.User.GameStatus.IsTutorial()) {
                return "/tutorials/consume_card_exp_pt";
                } else {
                return "/cards/consume_card_exp_pt";
                }
            }
        }
        
        public override MethodType MethodType { get { return MethodType.POST; } }
    }
}
