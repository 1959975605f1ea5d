/*
 * Parses a page of presents into a list of ViewPresent entities converted from a single key, with
 * no other fields read.
 */
using System.Collections.Generic;
using Lorderix.Structures;

namespace Lorderix.API.Presents
{
    public sealed class GetPresentsResponse : ServerResponse
    {
        private static class ValueKey
        {
            public const string ViewPresents = "view_presents";
        }

        public GetPresentsResponse()
        {
        }

        public List<ViewPresent> ViewPresents { get; private set; }

        protected override void AfterInitialize(Dictionary<string, object> dictionary)
        {
            ViewPresents = Entity.ConvertToList<ViewPresent>(dictionary.GetValue(ValueKey.ViewPresents));
        }
    }
}
