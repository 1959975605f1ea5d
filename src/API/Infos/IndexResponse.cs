/*
 * Builds the same info-to-URL pairing as the page response. It also reads a total info count from
 * its own key, separate from the list, and the ids of the infos the user has read.
 */
using System.Collections.Generic;

namespace Lorderix.API.Infos
{
    public class IndexResponse : ServerResponse
    {
        public int AllInfosCount { get; private set; }
        public List<int> UserReadIds { get; private set; }
        public Dictionary<Lorderix.Info, string> InfoUrlMap { get; private set; }

        protected override void AfterInitialize(Dictionary<string, object> dictionary)
        {
            var infos = Entity.ConvertToList<Lorderix.Info>(dictionary.GetValue(ValueKey.Infos));
            var urls = dictionary.GetList<string>(ValueKey.Urls);
            InfoUrlMap = new Dictionary<Lorderix.Info, string>();
            // With infos [a, b] and urls [u1, u2, u3], the map is {a: u1, b: u2}. With fewer urls
            // than infos, the indexer throws.
            for (var i = 0; i < infos.Count; i++)
            {
                InfoUrlMap.Add(infos[i], urls[i]);
            }

            // Convert.ToInt32 accepts whichever boxed numeric type the value holds, such as a
            // long, where a direct (int) unboxing cast would throw.
            AllInfosCount = System.Convert.ToInt32(dictionary.GetValue(ValueKey.AllInfosCount));
            UserReadIds = dictionary.GetList<int>(ValueKey.UserReadIds);
        }

        private class ValueKey
        {
            public const string AllInfosCount = "all_infos_count";
            public const string Infos = "infos";
            public const string Urls = "urls";
            public const string UserReadIds = "user_read_ids";
        }
    }
}
