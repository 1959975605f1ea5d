/*
 * Response that takes no values from the server dictionary, so its AfterInitialize override is
 * empty.
 */
using System.Collections.Generic;

namespace Lorderix.API.Friendships
{
	public sealed class PostRequestResponse : ServerResponse
	{
        protected override void AfterInitialize(Dictionary<string, object> dictionary){}
	}
}
