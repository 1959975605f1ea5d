/*
 * Reads status counts for each story type of a character, together with the sub-story unlock item
 * and the user's holding of it. Here the status count map itself drives the result, since there is
 * no separate list of story types.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using Lorderix;

namespace Lorderix.API.Stories
{
	public sealed class GetCharacterStoryTypesResponse : ServerResponse
	{
		#region Value Keys
		private static class ValueKey
		{
			public const string StatusCountMap = "status_count_map";
			public const string UnlockSubStoryItem = "unlock_sub_story_item";
			public const string UnlockSubStoryUserItem = "unlock_sub_story_user_item";
		}
		#endregion
		
		public GetCharacterStoryTypesResponse ()
		{
		}
		
		public Dictionary<StoryType, StoryIndices.StatusCountMap> StoryTypesStatusCountMap { get; private set; }
		public Item UnlockSubStoryItem { get; private set; }
		public UserItem UnlockSubStoryUserItem { get; private set; }
		
		protected override void AfterInitialize (Dictionary<string, object> dictionary)
		{
			var statusCountMap = dictionary.GetValue<Dictionary<string,object>>(ValueKey.StatusCountMap);
			
			// Each numeric string key becomes a StoryType by int cast, e.g. "2" gives
			// (StoryType)2, and its value must be a nested dictionary for the StatusCountMap
			// constructor.
			StoryTypesStatusCountMap = statusCountMap.ToDictionary(a => (StoryType)Convert.ToInt32(a.Key), a => new StoryIndices.StatusCountMap((Dictionary<string,object>)a.Value));
			UnlockSubStoryItem = Entity.ConvertTo<Item>(dictionary.GetValue(ValueKey.UnlockSubStoryItem));
			UnlockSubStoryUserItem = Entity.ConvertTo<UserItem>(dictionary.GetValue(ValueKey.UnlockSubStoryUserItem));
		}
	}
}
