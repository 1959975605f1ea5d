/*
 * Reads the item used to unlock sub stories and the user's holding of that item, each from its own
 * key.
 */
using System.Collections.Generic;
using Lorderix;

namespace Lorderix.API.Stories
{
	public sealed class GetUnlockSubStoryItemResponse : ServerResponse
	{
		#region Value Keys
		private static class ValueKey
		{
			public const string UnlockSubStoryItem = "unlock_sub_story_item";
			public const string UnlockSubStoryUserItem = "unlock_sub_story_user_item";
		}
		#endregion
		
		public GetUnlockSubStoryItemResponse ()
		{
		}

		public Item UnlockSubStoryItem { get; private set; }
		public UserItem UnlockSubStoryUserItem { get; private set; }
			
		protected override void AfterInitialize (Dictionary<string, object> dictionary)
		{
			// The same two keys and conversions appear in the chapter and character story
			// responses.
			UnlockSubStoryItem = Entity.ConvertTo<Item>(dictionary.GetValue(ValueKey.UnlockSubStoryItem));
			UnlockSubStoryUserItem = Entity.ConvertTo<UserItem>(dictionary.GetValue(ValueKey.UnlockSubStoryUserItem));
		}
	}
}
