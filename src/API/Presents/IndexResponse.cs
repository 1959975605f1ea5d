/*
 * Parses the present index: every present id, the page size and the first presents. It also copies
 * the server's time-to-live, given in seconds, into the shared ServerConsts.UserPresentTtl instead
 * of keeping it on the instance.
 */
using System;
using System.Collections.Generic;
using Lorderix.Structures;

namespace Lorderix.API.Presents
{
    public sealed class IndexResponse : ServerResponse
    {
        private static class ValueKey
        {
            public const string AllPresentIds = "all_present_ids";
            public const string Ttl = "ttl";
            public const string CountPerPage = "count_per_page";
            public const string ViewPresents = "view_presents";
        }

        public IndexResponse()
        {
        }

        public List<string> AllPresentIds { get; private set; }
        public int CountPerPage { get; private set; }
        public List<ViewPresent> ViewPresents { get; private set; }

        protected override void AfterInitialize(Dictionary<string, object> dictionary)
        {
            AllPresentIds = dictionary.GetList<string>(ValueKey.AllPresentIds);
            // This writes global state that other code reads, e.g. 3600 becomes a one-hour
            // TimeSpan. The last IndexResponse parsed wins.
            ServerConsts.UserPresentTtl = new TimeSpan(0, 0, dictionary.GetValue<int>(ValueKey.Ttl));
            CountPerPage = dictionary.GetValue<int>(ValueKey.CountPerPage);
            ViewPresents = Entity.ConvertToList<ViewPresent>(dictionary.GetValue(ValueKey.ViewPresents));
        }
    }
}
