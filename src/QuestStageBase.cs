/*
 * Populates a quest stage from a string-keyed dictionary. Initialize reads scalar fields with
 * GetValue and the two id lists with GetList<object>, while the two nested maps come through
 * GetValue as Dictionary<string, object>. Once every property is assigned, it calls
 * AfterInitialize for subclass processing. The collection properties carry a Base suffix and keep
 * their elements typed as object, so any reader must cast them.
 */
using System;
using System.Collections.Generic;

namespace Lorderix
{
	public class QuestStageBase : Entity
	{
		public QuestStageBase()
		{
		}

		public int Id{ get; private set;}

		public string Name{ get; private set;}

		public int Cost{ get; private set;}

		public DateTime PublishedAt{ get; private set;}

		public int QuestId{ get; private set;}

		public int PreviousStageId{ get; private set;}

		public int TurnCount{ get; private set;}

		/// <summary>
		/// character_ids arrives as a list of untyped elements; nothing here converts them to int.
		/// </summary>
		public List<object> CharacterIdsBase{ get; private set;}

		/// <summary>
		/// Raw nested map from the opening_character_rate_map entry, keyed by string with object
		/// values.
		/// </summary>
		public Dictionary<string, object> OpeningCharacterRateMapBase{ get; private set;}

		public Dictionary<string, object> CharacterIdDressMapBase{ get; private set;}

		public List<object> LocationIdsBase{ get; private set;}

		public int EventChapterId{ get; private set;}

		public DateTime CreatedAt{ get; private set;}

		public DateTime UpdatedAt{ get; private set;}

		public override void Initialize(Dictionary<string, object> dictionary)
		{
			Id = dictionary.GetValue<int>(ValueKey.Id);
			Name = dictionary.GetValue<string>(ValueKey.Name);
			Cost = dictionary.GetValue<int>(ValueKey.Cost);
			PublishedAt = dictionary.GetValue<DateTime>(ValueKey.PublishedAt);
			QuestId = dictionary.GetValue<int>(ValueKey.QuestId);
			PreviousStageId = dictionary.GetValue<int>(ValueKey.PreviousStageId);
			TurnCount = dictionary.GetValue<int>(ValueKey.TurnCount);
			CharacterIdsBase = dictionary.GetList<object>(ValueKey.CharacterIds);
			OpeningCharacterRateMapBase = dictionary.GetValue<Dictionary<string, object>>(ValueKey.OpeningCharacterRateMap);
			CharacterIdDressMapBase = dictionary.GetValue<Dictionary<string, object>>(ValueKey.CharacterIdDressMap);
			LocationIdsBase = dictionary.GetList<object>(ValueKey.LocationIds);
			EventChapterId = dictionary.GetValue<int>(ValueKey.EventChapterId);
			CreatedAt = dictionary.GetValue<DateTime>(ValueKey.CreatedAt);
			UpdatedAt = dictionary.GetValue<DateTime>(ValueKey.UpdatedAt);

			// Called last so an override can rely on the lists and maps above already being set.
			AfterInitialize(dictionary);
		}

		protected virtual void AfterInitialize(Dictionary<string, object> dictionary)
		{
		}

		/// <summary>
		/// Keys are the snake_case names of the dictionary entries; each property reads the
		/// constant with the matching name.
		/// </summary>
		protected static class ValueKey
		{
			public const string Id = "id";
			public const string Name = "name";
			public const string Cost = "cost";
			public const string PublishedAt = "published_at";
			public const string QuestId = "quest_id";
			public const string PreviousStageId = "previous_stage_id";
			public const string TurnCount = "turn_count";
			public const string CharacterIds = "character_ids";
			public const string OpeningCharacterRateMap = "opening_character_rate_map";
			public const string CharacterIdDressMap = "character_id_dress_map";
			public const string LocationIds = "location_ids";
			public const string EventChapterId = "event_chapter_id";
			public const string CreatedAt = "created_at";
			public const string UpdatedAt = "updated_at";
		}
	}
}
