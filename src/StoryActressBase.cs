/*
 * Maps a record holding StoryId, CharacterId and Priority onto read-only properties. Initialize
 * reads each by its snake_case key through GetValue, along with Id and the timestamps, then calls
 * AfterInitialize for subclass work.
 */
using System;
using System.Collections.Generic;

namespace Lorderix
{
	public class StoryActressBase : Entity
	{
		public StoryActressBase()
		{
		}

		public int Id{ get; private set;}

		public int StoryId{ get; private set;}

		public int CharacterId{ get; private set;}

		public int Priority{ get; private set;}

		public DateTime CreatedAt{ get; private set;}

		public DateTime UpdatedAt{ get; private set;}

		/// <summary>
		/// Private setters make this the only writer; calling it again with another dictionary
		/// replaces all six values.
		/// </summary>
		public override void Initialize(Dictionary<string, object> dictionary)
		{
			Id = dictionary.GetValue<int>(ValueKey.Id);
			StoryId = dictionary.GetValue<int>(ValueKey.StoryId);
			CharacterId = dictionary.GetValue<int>(ValueKey.CharacterId);
			Priority = dictionary.GetValue<int>(ValueKey.Priority);
			CreatedAt = dictionary.GetValue<DateTime>(ValueKey.CreatedAt);
			UpdatedAt = dictionary.GetValue<DateTime>(ValueKey.UpdatedAt);

			AfterInitialize(dictionary);
		}

		protected virtual void AfterInitialize(Dictionary<string, object> dictionary)
		{
		}

		/// <summary>
		/// Keys for the dictionary entries, protected so subclasses can reuse them.
		/// </summary>
		protected static class ValueKey
		{
			public const string Id = "id";
			public const string StoryId = "story_id";
			public const string CharacterId = "character_id";
			public const string Priority = "priority";
			public const string CreatedAt = "created_at";
			public const string UpdatedAt = "updated_at";
		}
	}
}
