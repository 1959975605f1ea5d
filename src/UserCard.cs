/*
 * Exposes a user card's raw year and rarity ids as YearType and Cards.RareType enum values.
 */
namespace Lorderix
{
    public class UserCard : UserCardBase
    {
		#region Properties

		public YearType YearType
		{
			get
			{
				return (YearType)YearTypeId;
			}
		}

		public Cards.RareType RareType
		{
			get
			{
				return (Cards.RareType)RareTypeId;
			}
		}

		#endregion
    }

}
