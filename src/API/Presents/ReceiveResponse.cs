/*
 * Parses the result of receiving presents into a single user modification entity.
 */
using System.Collections.Generic;

namespace Lorderix.API.Presents
{
    public sealed class ReceiveResponse : ServerResponse
    {
        private class ValueKey
        {
            public const string UserModification = "user_modification";
        }

        public ReceiveResponse()
        {
        }


        public UserModification UserModification { get; private set; }

        protected override void AfterInitialize(Dictionary<string, object> dictionary)
        {
            // Reads the "user_modification" key by a literal string, the same text as the ValueKey
            // constant.
            UserModification = Entity.ConvertTo<UserModification>(dictionary.GetValue("user_modification"));
        }
    }
}
