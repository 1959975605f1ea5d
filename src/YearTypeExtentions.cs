/*
 * Formats a YearType as its number plus 年生, e.g. 2 gives "2年生".
 */
using UnityEngine;

namespace Lorderix
{
    public static class YearTypeExtentions
    {
        public static string ToLabel(this YearType yearType)
        {
            return (int)yearType + "年生";
        }
    }
}
