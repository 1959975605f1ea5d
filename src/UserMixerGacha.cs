/*
 * Remaining amount is total minus consumed, so 10 total with 3 consumed gives 7; the rarity id is
 * cast to Cards.RareType.
 */
namespace Lorderix
{
    public class UserMixerGacha:UserMixerGachaBase
    {
        public UserMixerGacha ()
        {
        }
    #region Properties
    public int CurrentAmount{
        get{
            return TotalAmount-ConsumedAmount;
        }
    }
    public Cards.RareType RareType{
        get{
            return (Cards.RareType)RareTypeId; 
        }
    }
    #endregion
    
    }
}
