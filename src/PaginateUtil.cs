/*
 * Page helpers: a page count that is never below one, and a zero-based slice of one page.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Lorderix
{
    public static class PaginateUtil
    {
        public static int GetPageCount(int itemCount, int countPerPage)
        {
            if (itemCount == 0)
                return 1;
            if (countPerPage == 0)
                return 1;

            // Ceiling division: 10 items at 3 per page give 4, while 9 items give 4 and then 3,
            // since 9 % 3 is 0.
            var count = itemCount / countPerPage + 1;
            if ((itemCount % countPerPage) == 0)
                count--;

            return count;
        }

        public static List<T> GetItems<T>(this List<T> list, int page, int countPerPage)
        {
            var offset = countPerPage * page;
            // The last page is cut short: with 10 items, 3 per page and page 3, the offset is 9
            // and the count is 1.
            var itemCount = Mathf.Min(countPerPage, list.Count - offset);
            return list.GetRange(offset, itemCount);
        }
    }
}
