/*
 * No data comes back, and AfterInitialize leaves the dictionary unread.
 */
using System.Collections.Generic;

namespace Lorderix.API.CharacterRooms
{
	public sealed class UpdateBackgroundResponse : ServerResponse
	{
		public UpdateBackgroundResponse() { }

		protected override void AfterInitialize(Dictionary<string, object> dictionary) { }
	}
}
