/*
 * Holds no data, and its AfterInitialize reads nothing from the response dictionary.
 */
using System.Collections.Generic;

namespace Lorderix.API.Cards
{
	public sealed class UnjoinPartyResponse : ServerResponse
	{
		public UnjoinPartyResponse() { }

		protected override void AfterInitialize(Dictionary<string, object> dictionary) { }
	}
}
