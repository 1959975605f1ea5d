/*
 * Describes a POST to infos/read that sends one integer id as info_id, with no range check. Unlike
 * the listing requests in this namespace, it uses POST.
 */
namespace Lorderix.API.Infos
{
    /// <summary>
    /// お知らせ解消API
    /// </summary>
    public class ReadRequest : ServerRequest
    {
        /// <summary>
        /// お知らせに解消を行う
        /// </summary>
        /// <param name="infoId">お知らせID</param>
        public ReadRequest(int infoId)
        {
            RequestParameter.Set("info_id", infoId);
        }

        public override string RequestPath
        {
            get
            {
                return "infos/read";
            }
        }

        public override MethodType MethodType
        {
            get
            {
                return MethodType.POST;
            }
        }
    }
}
