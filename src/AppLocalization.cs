using System;

namespace Lorderix
{
    /// <summary>
    /// Rough, localized wording of time spans with the formats of AppLanguageDictionary.
    /// </summary>
    public static class AppLocalization
    {
        /// <summary>
        /// The span's size in its largest whole unit, e.g. 50 hours gives "2 days" in English; the sign is ignored.
        /// </summary>
        public static string LocalizedApproximateTimeSpan(this TimeSpan span)
        {
            var abs = span.Duration();
            if (abs.TotalDays >= 365)
            {
                return string.Format(AppLanguageDictionary.TimeYearsFormat, (int)(abs.TotalDays / 365));
            }
            if (abs.TotalDays >= 30)
            {
                return string.Format(AppLanguageDictionary.TimeMonthsFormat, (int)(abs.TotalDays / 30));
            }
            if (abs.TotalDays >= 1)
            {
                return string.Format(AppLanguageDictionary.TimeDaysFormat, (int)abs.TotalDays);
            }
            if (abs.TotalHours >= 1)
            {
                return string.Format(AppLanguageDictionary.TimeHoursFormat, (int)abs.TotalHours);
            }
            if (abs.TotalMinutes >= 1)
            {
                return string.Format(AppLanguageDictionary.TimeMinutesFormat, (int)abs.TotalMinutes);
            }
            return string.Format(AppLanguageDictionary.TimeSecondsFormat, (int)abs.TotalSeconds);
        }

        /// <summary>
        /// A negative span is in the past ("… ago"), any other in the future ("in …").
        /// </summary>
        public static string LocalizedApproximateTimeDifference(this TimeSpan span)
        {
            var format = span < TimeSpan.Zero ? AppLanguageDictionary.TimeBeforeFormat : AppLanguageDictionary.TimeAfterFormat;
            return string.Format(format, span.LocalizedApproximateTimeSpan());
        }
    }
}
