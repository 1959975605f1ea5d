/*
 * Adds nothing to GetCardPropertiesResponse, so it parses and exposes exactly the same card
 * property keys.
 */
namespace Lorderix.API.Cards
{
	public sealed class LimitBreakByItemResponse : GetCardPropertiesResponse
	{
		public LimitBreakByItemResponse() { }
	}
}
