/*
 * Maps each battle deck type to its power type, pairing the Pvp and Pve variants of offense,
 * defense and total; any other value yields default(BattleDeckPowerType).
 */
namespace Lorderix
{
	public static class BattleDeckTypeExtentions
	{
		public static BattleDeckPowerType GetPowerType(this BattleDeckType type)
		{
			switch(type)
			{
				case BattleDeckType.PvpOffense:
				case BattleDeckType.PveOffense:
					return BattleDeckPowerType.Offense;
				case BattleDeckType.PvpDefense:
				case BattleDeckType.PveDefense:
					return BattleDeckPowerType.Defense;
				case BattleDeckType.PvpTotal:
				case BattleDeckType.PveTotal:
					return BattleDeckPowerType.Total;
				default:
					return default(BattleDeckPowerType);
			}
		}	
	}
}
