/*
 * Carries no payload fields, and its AfterInitialize reads nothing from the dictionary.
 */
using System.Collections.Generic;

namespace Lorderix.API.Cards
{
	public sealed class JoinPartyResponse : ServerResponse
	{
		public JoinPartyResponse() { }

		protected override void AfterInitialize(Dictionary<string, object> dictionary) { }
	}
}
