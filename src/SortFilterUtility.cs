/*
 * Gives sort and filter enums display labels: a rarity shows its enum name, and ascending and
 * descending orders get Japanese labels.
 */
using System;
using GameKit;
using Lorderix.Cards;

namespace Lorderix
{
    public static class RareTypeExtentions
    {
        public static String ToLabel(this RareType rareType)
        {
            return rareType.ToString();
        }
    }

    public static class OrderTypeExtentions
    {
        public static String ToLabel(this OrderType orderType)
        {
            switch (orderType)
            {
                case OrderType.Asc:
                    return "昇順";
                case OrderType.Desc:
                    return "降順";
                default:
                    // Any other order value falls back to its enum name.
                    return orderType.ToString();
            }
        }
    } 

}
