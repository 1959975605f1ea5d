/*
 * Reads the updated user character and user modification, and reads a message only when one is
 * sent.
 */
using System.Collections.Generic;

namespace Lorderix.API.CharacterRooms
{
	public sealed class UseItemResponse : ServerResponse
	{
		public UseItemResponse() { }

		public UserCharacter UserCharacter { get; private set; }

		public CharacterRoomMessage Message { get; private set; }

		public UserModification UserModification { get; private set; }

		protected override void AfterInitialize(Dictionary<string, object> dictionary)
		{
			this.UserCharacter = ConvertTo<UserCharacter>(dictionary.GetValue(ValueKey.UserCharacter));

			// Message stays null when the key is absent or carries null, so callers must check it
			// before use. The other two keys are read unconditionally.
			if (dictionary.ContainsKey(ValueKey.Message) && dictionary.GetValue(ValueKey.Message) != null)
			{
				this.Message = ConvertTo<CharacterRoomMessage>(dictionary.GetValue(ValueKey.Message));
			}
			
			this.UserModification = ConvertTo<UserModification>(dictionary.GetValue(ValueKey.UserModification));
		}

		private static class ValueKey
		{
			public const string UserCharacter = "user_character";

			public const string Message = "message";

			public const string UserModification = "user_modification";
		}
	}
}
