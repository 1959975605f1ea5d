/*
 * Loads a quest task from a dictionary. Initialize reads the scalar fields with GetValue,
 * condition_map as a nested string-to-object map and content_maps with GetList<object>. It then
 * hands the same dictionary to AfterInitialize so a subclass can build more on top.
 */
using System;
using System.Collections.Generic;

namespace Lorderix
{
	public class QuestTaskBase : Entity
	{
		public QuestTaskBase()
		{
		}

		public int Id{ get; private set;}

		public int StageId{ get; private set;}

		public int TypeId{ get; private set;}

		public Dictionary<string, object> ConditionMapBase{ get; private set;}

		/// <summary>
		/// A list of untyped entries whose element type is object, so a reader has to cast each
		/// item before use.
		/// </summary>
		public List<object> ContentMapsBase{ get; private set;}

		public DateTime CreatedAt{ get; private set;}

		public DateTime UpdatedAt{ get; private set;}

		public override void Initialize(Dictionary<string, object> dictionary)
		{
			Id = dictionary.GetValue<int>(ValueKey.Id);
			StageId = dictionary.GetValue<int>(ValueKey.StageId);
			TypeId = dictionary.GetValue<int>(ValueKey.TypeId);
			ConditionMapBase = dictionary.GetValue<Dictionary<string, object>>(ValueKey.ConditionMap);
			ContentMapsBase = dictionary.GetList<object>(ValueKey.ContentMaps);
			CreatedAt = dictionary.GetValue<DateTime>(ValueKey.CreatedAt);
			UpdatedAt = dictionary.GetValue<DateTime>(ValueKey.UpdatedAt);

			AfterInitialize(dictionary);
		}

		/// <summary>
		/// Empty here; overrides see every property already assigned.
		/// </summary>
		protected virtual void AfterInitialize(Dictionary<string, object> dictionary)
		{
		}

		protected static class ValueKey
		{
			public const string Id = "id";
			public const string StageId = "stage_id";
			public const string TypeId = "type_id";
			public const string ConditionMap = "condition_map";
			public const string ContentMaps = "content_maps";
			public const string CreatedAt = "created_at";
			public const string UpdatedAt = "updated_at";
		}
	}
}
