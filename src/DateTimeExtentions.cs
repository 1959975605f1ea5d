using System;

namespace Lorderix
{
	/// <summary>
	/// DateTime extentions
	/// </summary>
	public static class DateTimeExtentions
	{
        /// <summary>
        /// 経過後の時間が表示用に見やすくなる
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        public static string ToFromTimeString(this DateTime arg)
		{
			DateTime now = DateTime.Now;
			return ToFromTimeString(arg, now);
		}

        /// <summary>
        /// 経過後の時間が表示用に見やすくなる
        /// </summary>
        /// <param name="arg1"></param>
        /// <param name="arg2"></param>
        /// <returns></returns>
        public static string ToFromTimeString(this DateTime arg1, DateTime arg2)
		{
            // The absolute difference is used, so past and future times format alike.
            var promo = arg1 > arg2 ? arg1 - arg2 : arg2 - arg1;
			// Minutes under an hour, hours under a day, otherwise whole days, all rounded down.
			// For example, 90 minutes shows 1時間 and 47 hours shows 1日.
			if (promo.TotalMinutes < 60)
				return promo.Minutes.ToString() + "分";
			if (promo.TotalHours < 24)
				return promo.Hours.ToString() + "時間";
			return promo.Days.ToString() + "日";
		}
	}
}
