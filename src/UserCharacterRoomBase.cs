/*
 * Maps a dictionary holding a user id, a character id and a background id onto read-only
 * properties, then calls the overridable AfterInitialize hook so a subclass can read further keys
 * from the same dictionary.
 */
using System.Collections.Generic;

namespace Lorderix
{
	public class UserCharacterRoomBase : Entity
	{
		public string UserId { get; private set; }
		public int CharacterId { get; private set; }
		public int BackgroundId { get; private set; }

		public override void Initialize(Dictionary<string, object> dictionary)
		{
			UserId = dictionary.GetValue<string>(ValueKey.UserId);
			CharacterId = dictionary.GetValue<int>(ValueKey.CharacterId);
			BackgroundId = dictionary.GetValue<int>(ValueKey.BackgroundId);

			AfterInitialize(dictionary);
		}

		protected virtual void AfterInitialize(Dictionary<string, object> dictionary)
		{
		}

		protected static class ValueKey
		{
			public const string UserId = "user_id";
			public const string CharacterId = "character_id";
			public const string BackgroundId = "background_id";
		}
	}
}
