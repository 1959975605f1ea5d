/*
 * Carries nothing; its AfterInitialize is empty and reads no keys.
 */
using System.Collections.Generic;

namespace Lorderix.API.CharacterRooms
{
	public sealed class UpdateDressResponse : ServerResponse
	{
		public UpdateDressResponse() { }

		protected override void AfterInitialize(Dictionary<string, object> dictionary) { }
	}
}
