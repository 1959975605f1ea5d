/*
 * Holds no fields, and the empty AfterInitialize reads nothing from the response dictionary.
 */
using System.Collections.Generic;

namespace Lorderix.API.CharacterRooms
{
	public sealed class UpdateRoomCharacterResponse : ServerResponse
	{
		public UpdateRoomCharacterResponse() { }

		protected override void AfterInitialize(Dictionary<string, object> dictionary) { }
	}
}
