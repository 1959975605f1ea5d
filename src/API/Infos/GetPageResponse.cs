/*
 * Pairs each info with the URL at the same position in a parallel list. It also reads the ids of
 * the infos the user has already read.
 */
using System.Collections.Generic;

namespace Lorderix.API.Infos
{
    public class GetPageResponse : ServerResponse
    {
        public List<int> UserReadIds { get; private set; }
        public Dictionary<Lorderix.Info, string> InfoUrlMap { get; private set; }

        protected override void AfterInitialize(Dictionary<string, object> dictionary)
        {
            var infos = Entity.ConvertToList<Lorderix.Info>(dictionary.GetValue(ValueKey.Infos));
            var urls = dictionary.GetList<string>(ValueKey.Urls);
            InfoUrlMap = new Dictionary<Lorderix.Info, string>();
            // Pairing is by index, so urls needs at least as many entries as infos, or urls[i]
            // throws. Extra urls are ignored, and Add throws on an equal info key.
            for (var i = 0; i < infos.Count; i++)
            {
                InfoUrlMap.Add(infos[i], urls[i]);
            }
            UserReadIds = dictionary.GetList<int>(ValueKey.UserReadIds);
        }

        private class ValueKey
        {
            public const string Infos = "infos";
            public const string Urls = "urls";
            public const string UserReadIds = "user_read_ids";
        }
    }
}
