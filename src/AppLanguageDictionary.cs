/*
 * Each time-related format string is a static property that calls Localization.Get on every read.
 * The text therefore follows whatever language Localization resolves at that moment, and nothing
 * is cached here.
 */
using UnityEngine;

namespace Lorderix
{
    /// <summary>
    /// APIドメインから返される文字列で他言語対応されている値が必要な時に使ってください
    /// </summary>
    public class AppLanguageDictionary
    {
        public static string TimeYearsFormat { get { return Localization.Get("TimeYearsFormat"); } }
        public static string TimeMonthsFormat { get { return Localization.Get("TimeMonthsFormat"); } }
        public static string TimeDaysFormat { get { return Localization.Get("TimeDaysFormat"); } }
        public static string TimeHoursFormat { get { return Localization.Get("TimeHoursFormat"); } }
        public static string TimeMinutesFormat { get { return Localization.Get("TimeMinutesFormat"); } }
        public static string TimeSecondsFormat { get { return Localization.Get("TimeSecondsFormat"); } }
        public static string TimeBeforeFormat { get { return Localization.Get("TimeBeforeFormat"); } }
        public static string TimeAfterFormat { get { return Localization.Get("TimeAfterFormat"); } }
    }
}
