/*
 * Holds one cleared quest stage for a user. Initialize reads it from a dictionary: two id values,
 * two lists and two timestamps. It finishes by calling the AfterInitialize hook, so a subclass can
 * post-process the lists after they are assigned.
 */
using System;
using System.Collections.Generic;

namespace Lorderix
{
	public class UserClearedQuestStageBase : Entity
	{
		public string UserId { get; private set; }
		public int QuestStageId { get; private set; }
		/// <summary>
		/// Both lists come from GetList&lt;object&gt;, so their elements stay typed as object. Code
		/// that needs int ids must convert each element, for example in an AfterInitialize
		/// override.
		/// </summary>
		public List<object> CompletedTaskIdsBase { get; private set; }
		public List<object> DefeatedMissionIdsBase { get; private set; }
		public DateTime UpdatedAt { get; private set; }
		public DateTime CreatedAt { get; private set; }

		public override void Initialize(Dictionary<string, object> dictionary)
		{
			UserId = dictionary.GetValue<string>(ValueKey.UserId);
			QuestStageId = dictionary.GetValue<int>(ValueKey.QuestStageId);
			CompletedTaskIdsBase = dictionary.GetList<object>(ValueKey.CompletedTaskIds);
			DefeatedMissionIdsBase = dictionary.GetList<object>(ValueKey.DefeatedMissionIds);
			UpdatedAt = dictionary.GetValue<DateTime>(ValueKey.UpdatedAt);
			CreatedAt = dictionary.GetValue<DateTime>(ValueKey.CreatedAt);

			AfterInitialize(dictionary);
		}

		protected virtual void AfterInitialize(Dictionary<string, object> dictionary)
		{
		}

		protected static class ValueKey
		{
			public const string UserId = "user_id";
			public const string QuestStageId = "quest_stage_id";
			public const string CompletedTaskIds = "completed_task_ids";
			public const string DefeatedMissionIds = "defeated_mission_ids";
			public const string UpdatedAt = "updated_at";
			public const string CreatedAt = "created_at";
		}
	}
}
