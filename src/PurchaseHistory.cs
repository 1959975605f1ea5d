/*
 * Concrete purchase history type that adds only an empty constructor to PurchaseHistoryBase.
 */
namespace Lorderix
{
    public class PurchaseHistory:PurchaseHistoryBase
    {
        public PurchaseHistory()
        {
        }
    }
}
