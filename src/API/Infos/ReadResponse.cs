/*
 * Response whose AfterInitialize reads nothing from the server dictionary.
 */
using System.Collections.Generic;

namespace Lorderix.API.Infos
{
    public class ReadResponse : ServerResponse
    {
        protected override void AfterInitialize(Dictionary<string, object> dictionary){}
    }
}
