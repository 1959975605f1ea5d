using System.Collections.Generic;

namespace Lorderix
{
    public static class RandomUtil
    {
        /// <summary>
        /// Shuffles the list in place (Fisher-Yates) with UnityEngine.Random.
        /// </summary>
        public static void Shuffle<T>(ref List<T> list)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = UnityEngine.Random.Range(0, i + 1);
                var tmp = list[i];
                list[i] = list[j];
                list[j] = tmp;
            }
        }
    }
}
