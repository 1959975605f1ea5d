/*
 * Builds a story's read-only properties from a string-keyed dictionary. Initialize walks the
 * entries named in ValueKey in a fixed order, converting scalars with GetValue to string, int,
 * bool or DateTime. It reads content_maps and group_story_ids with GetList<object>. After all
 * nineteen properties are set it calls AfterInitialize, so a subclass override can work from
 * complete base data using the same dictionary. Setters are private, so only Initialize writes
 * these values.
 */
using System;
using System.Collections.Generic;

namespace Lorderix
{
	public class StoryBase : Entity
	{
		public StoryBase()
		{
		}

		public int Id{ get; private set;}

		public string SubTitle{ get; private set;}

		public string Title{ get; private set;}

		public int ChapterId{ get; private set;}

		public int CharacterId{ get; private set;}

		public int WriterId{ get; private set;}

		public int OrderNum{ get; private set;}

		public int TypeId{ get; private set;}

		public int PeriodTypeId{ get; private set;}

		/// <summary>
		/// Elements stay typed as object; this class does not interpret the list, so callers cast
		/// each item.
		/// </summary>
		public List<object> ContentMapsBase{ get; private set;}

		public bool UsableSubstoryTicket{ get; private set;}

		/// <summary>
		/// Read independently of UsableSubstoryTicket; nothing here ties this timestamp to whether
		/// that flag is true.
		/// </summary>
		public DateTime UsableSubstoryTicketBeganAt{ get; private set;}

		public string UnlockMessage{ get; private set;}

		public string UnlockConditionText{ get; private set;}

		/// <summary>
		/// Raw list from group_story_ids with untyped elements; no conversion to int happens here.
		/// </summary>
		public List<object> GroupStoryIdsBase{ get; private set;}

		public bool UnlockNextStory{ get; private set;}

		public int ReleaseVersionId{ get; private set;}

		public DateTime CreatedAt{ get; private set;}

		public DateTime UpdatedAt{ get; private set;}

		public override void Initialize(Dictionary<string, object> dictionary)
		{
			Id = dictionary.GetValue<int>(ValueKey.Id);
			SubTitle = dictionary.GetValue<string>(ValueKey.SubTitle);
			Title = dictionary.GetValue<string>(ValueKey.Title);
			ChapterId = dictionary.GetValue<int>(ValueKey.ChapterId);
			CharacterId = dictionary.GetValue<int>(ValueKey.CharacterId);
			WriterId = dictionary.GetValue<int>(ValueKey.WriterId);
			OrderNum = dictionary.GetValue<int>(ValueKey.OrderNum);
			TypeId = dictionary.GetValue<int>(ValueKey.TypeId);
			PeriodTypeId = dictionary.GetValue<int>(ValueKey.PeriodTypeId);
			ContentMapsBase = dictionary.GetList<object>(ValueKey.ContentMaps);
			UsableSubstoryTicket = dictionary.GetValue<bool>(ValueKey.UsableSubstoryTicket);
			UsableSubstoryTicketBeganAt = dictionary.GetValue<DateTime>(ValueKey.UsableSubstoryTicketBeganAt);
			UnlockMessage = dictionary.GetValue<string>(ValueKey.UnlockMessage);
			UnlockConditionText = dictionary.GetValue<string>(ValueKey.UnlockConditionText);
			GroupStoryIdsBase = dictionary.GetList<object>(ValueKey.GroupStoryIds);
			UnlockNextStory = dictionary.GetValue<bool>(ValueKey.UnlockNextStory);
			ReleaseVersionId = dictionary.GetValue<int>(ValueKey.ReleaseVersionId);
			CreatedAt = dictionary.GetValue<DateTime>(ValueKey.CreatedAt);
			UpdatedAt = dictionary.GetValue<DateTime>(ValueKey.UpdatedAt);

			// The hook runs only after every assignment above. An override reading, say,
			// GroupStoryIdsBase therefore sees the value from this dictionary rather than the
			// property's default.
			AfterInitialize(dictionary);
		}

		protected virtual void AfterInitialize(Dictionary<string, object> dictionary)
		{
		}

		/// <summary>
		/// These are the snake_case entry names, and each property reads the constant with its own
		/// name. Renaming one here changes which entry fills that property.
		/// </summary>
		protected static class ValueKey
		{
			public const string Id = "id";
			public const string SubTitle = "sub_title";
			public const string Title = "title";
			public const string ChapterId = "chapter_id";
			public const string CharacterId = "character_id";
			public const string WriterId = "writer_id";
			public const string OrderNum = "order_num";
			public const string TypeId = "type_id";
			public const string PeriodTypeId = "period_type_id";
			public const string ContentMaps = "content_maps";
			public const string UsableSubstoryTicket = "usable_substory_ticket";
			public const string UsableSubstoryTicketBeganAt = "usable_substory_ticket_began_at";
			public const string UnlockMessage = "unlock_message";
			public const string UnlockConditionText = "unlock_condition_text";
			public const string GroupStoryIds = "group_story_ids";
			public const string UnlockNextStory = "unlock_next_story";
			public const string ReleaseVersionId = "release_version_id";
			public const string CreatedAt = "created_at";
			public const string UpdatedAt = "updated_at";
		}
	}
}
