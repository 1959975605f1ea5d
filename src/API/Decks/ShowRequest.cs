/*
 * Describes a GET for one deck in which the deck id is placed in the path rather than in the
 * parameter set.
 */
namespace Lorderix.API.Decks
{
    ///<summary>
    ///デッキ情報API
    /// </summary>
    public class ShowRequest : ServerRequest
    {
        int _deckId;

        /// <summary>
        /// 指定デッキ情報を取得する
        /// </summary>
        public ShowRequest(int deckId)
        {
            _deckId = deckId;
        }

        public override string RequestPath
        {
            get
            {
                // For deckId 12 this yields decks/12. The id is formatted each time the path is
                // read.
                return string.Format("decks/{0}", _deckId);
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
