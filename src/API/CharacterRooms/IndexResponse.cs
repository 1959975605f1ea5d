/*
 * Reads the full state of a character room. Room, user character, character, message, background,
 * dress and impression points are each converted from their own key, along with a story count, a
 * vertical Live2D position and a greeting countdown. The love level point map is optional. When it
 * is present it also sets MaxLoveLevel to its largest key; otherwise the map stays null and
 * MaxLoveLevel stays 0. IsFavorite is derived from Room and Character, so it must come after both
 * are converted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorderix.Structures;

namespace Lorderix.API.CharacterRooms
{
	public sealed class IndexResponse : ServerResponse
	{
		public IndexResponse() { }

		public UserCharacterRoom Room { get; private set; }

		public UserCharacter UserCharacter { get; private set; }

		public Character Character { get; private set; }

		public CharacterRoomMessage Message { get; private set; }

		public CharacterRoomBackground Background { get; private set; }

		public CharacterRoomDress Dress { get; private set; }

		public UserImpressionPt ImpressionPt { get; private set; }

		public Dictionary<int, int> LoveLevelTotalRequiredPtMap { get; private set; }

		public int UnlockedAndUnreadStoryCount { get; private set; }

		public bool IsFavorite { get; private set; }

		public int MaxLoveLevel { get; private set; }

		public float Live2dPositionY { get; private set; }

		public DateTime NextGreetableTime { get; private set; }

		protected override void AfterInitialize(Dictionary<string, object> dictionary)
		{
			this.Room = ConvertTo<UserCharacterRoom>(dictionary.GetValue(ValueKey.Room));
			this.UserCharacter = ConvertTo<UserCharacter>(dictionary.GetValue(ValueKey.UserCharacter));
			this.Character = ConvertTo<Character>(dictionary.GetValue(ValueKey.Character));
			this.Message = ConvertTo<CharacterRoomMessage>(dictionary.GetValue(ValueKey.Message));
			this.Background = ConvertTo<CharacterRoomBackground>(dictionary.GetValue(ValueKey.Background));
			this.Dress = ConvertTo<CharacterRoomDress>(dictionary.GetValue(ValueKey.Dress));
			this.ImpressionPt = ConvertTo<UserImpressionPt>(dictionary.GetValue(ValueKey.ImpressionPt));

			this.UnlockedAndUnreadStoryCount = dictionary.GetValue<int>(ValueKey.UnlockedAndUnreadStoryCount);

			if (dictionary.ContainsKey(ValueKey.LoveLevelTotalRequiredPtMap) && dictionary.GetValue(ValueKey.LoveLevelTotalRequiredPtMap) != null)
			{
				this.LoveLevelTotalRequiredPtMap = dictionary.GetValue<Dictionary<string, object>>(ValueKey.LoveLevelTotalRequiredPtMap).ConvertToDictionary<int, int>();			
				// The largest key is the top level; for example, keys 1 through 10 give 10. Max
				// throws InvalidOperationException on an empty map, so a present but empty map
				// fails here.
				this.MaxLoveLevel = this.LoveLevelTotalRequiredPtMap.Keys.Max();
			}
			
			// Room and Character are read with no null checks, and both must be objects for this
			// comparison. For example, a room CharacterId of 3 and a Character.Id of 3 give true.
			this.IsFavorite = this.Room.CharacterId == this.Character.Id;

			this.Live2dPositionY = dictionary.GetValue<float>(ValueKey.Live2dPositionY);

			// The seconds remaining become a fixed local time at parse, as in GreetResponse.
			this.NextGreetableTime = DateTime.Now.AddSeconds(dictionary.GetValue<int>(ValueKey.RemainingSecondToGreetable));
		}

		private static class ValueKey
		{
			public const string Room = "room";

			public const string UserCharacter = "user_character";

			public const string Character = "character";

			public const string Message = "message";

			public const string Background = "background";

			public const string Dress = "dress";

			public const string ImpressionPt = "impression_pt";

			public const string LoveLevelTotalRequiredPtMap = "love_level_total_required_pt_map";

			public const string UnlockedAndUnreadStoryCount = "unlocked_and_unread_story_count";

			public const string Live2dPositionY = "live2d_position_y";

			public const string RemainingSecondToGreetable = "remaining_second_to_greetable";
		}
	}
}
