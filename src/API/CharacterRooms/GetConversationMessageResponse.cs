/*
 * Wraps one CharacterRoomMessage converted from the message key. It reads the same key the same
 * way as GetTouchMessageResponse.
 */
using System.Collections.Generic;

namespace Lorderix.API.CharacterRooms
{
	public sealed class GetConversationMessageResponse : ServerResponse
	{
		public GetConversationMessageResponse() { }

		public CharacterRoomMessage Message { get; private set; }

		protected override void AfterInitialize(Dictionary<string, object> dictionary)
		{
			this.Message = ConvertTo<CharacterRoomMessage>(dictionary.GetValue(ValueKey.Message));
		}

		private static class ValueKey
		{
			public const string Message = "message";
		}
	}
}
