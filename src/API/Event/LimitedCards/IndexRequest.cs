/*
 * Describes a parameterless GET to event/limited_cards/. The constructor holds only a placeholder
 * comment, so no parameter is set.
 */
namespace Lorderix.API.Event.LimitedCards
{
    public sealed class IndexRequest : ServerRequest
    {
        public IndexRequest()
        {
            //編集可能パラメーター
        }

        public override string RequestPath
        {
            get
            {
                return "event/limited_cards/";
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
