/*
 * Formats the coin amount with a "KC" suffix; 150 becomes "150KC".
 */
namespace Lorderix
{
    public class UserCoin:UserCoinBase
    {
        public UserCoin ()
        {
        }
        #region Methods

        public string GetAmountWithUnit ()
        {
            return Amount.ToString () + "KC";
        }
        #endregion
    }
}
