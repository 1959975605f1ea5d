/*
 * Reads a character's stories paired with their statuses, plus the sub-story unlock item and the
 * user's holding of it. The story list drives the map, and statuses are looked up by story ID.
 */
using System.Collections.Generic;
using System.Linq;
using Lorderix;

namespace Lorderix.API.Stories
{
	public sealed class GetCharacterStoriesResponse : ServerResponse
	{
		#region Value Keys
		private static class ValueKey
		{
			public const string Stories = "stories";
			public const string StatusMap = "status_map";
			public const string UnlockSubStoryItem = "unlock_sub_story_item";
			public const string UnlockSubStoryUserItem = "unlock_sub_story_user_item";
		}
		#endregion
		
		public GetCharacterStoriesResponse ()
		{
		}
		
		public Dictionary<Story, StoryIndices.Status> StoryStatusMap { get; private set; }
		public Item UnlockSubStoryItem { get; private set; }
		public UserItem UnlockSubStoryUserItem { get; private set; }
		
		protected override void AfterInitialize (Dictionary<string, object> dictionary)
		{
			var stories = Entity.ConvertToList<Story>(dictionary.GetValue(ValueKey.Stories));
			var statusMap = dictionary.GetValue<Dictionary<string,object>>(ValueKey.StatusMap);
			// The story Id is used as a string key, e.g. Id 7 reads "7", and the stored int is
			// cast to StoryIndices.Status.
			StoryStatusMap = stories.ToDictionary(a => a, a => (StoryIndices.Status)statusMap.GetValue<int>(a.Id.ToString()));
			UnlockSubStoryItem = Entity.ConvertTo<Item>(dictionary.GetValue(ValueKey.UnlockSubStoryItem));
			UnlockSubStoryUserItem = Entity.ConvertTo<UserItem>(dictionary.GetValue(ValueKey.UnlockSubStoryUserItem));
		}
	}
}
