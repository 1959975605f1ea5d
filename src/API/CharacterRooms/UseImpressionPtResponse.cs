/*
 * Reads the result as four objects: a message, the updated impression points, the user character
 * and the user modification. Each comes from one key through ConvertTo. All four keys are read
 * unconditionally, unlike UseItemResponse, where the message is optional. Callers get fresh copies
 * of the user character and impression points to replace what they hold.
 */
using System.Collections.Generic;

namespace Lorderix.API.CharacterRooms
{
	public sealed class UseImpressionPtResponse : ServerResponse
	{
		public UseImpressionPtResponse() { }

		public CharacterRoomMessage Message { get; private set; }

		public UserImpressionPt ImpressionPt { get; private set; }

		public UserCharacter UserCharacter { get; private set; }

		public UserModification UserModification { get; private set; }

		protected override void AfterInitialize(Dictionary<string, object> dictionary)
		{
			this.Message = ConvertTo<CharacterRoomMessage>(dictionary.GetValue(ValueKey.Message));
			this.ImpressionPt = ConvertTo<UserImpressionPt>(dictionary.GetValue(ValueKey.ImpressionPt));
			this.UserCharacter = ConvertTo<UserCharacter>(dictionary.GetValue(ValueKey.UserCharacter));
			this.UserModification = ConvertTo<UserModification>(dictionary.GetValue(ValueKey.UserModification));
		}

		private static class ValueKey
		{
			public const string Message = "message";

			public const string ImpressionPt = "impression_pt";

			public const string UserCharacter = "user_character";

			public const string UserModification = "user_modification";
		}
	}
}
