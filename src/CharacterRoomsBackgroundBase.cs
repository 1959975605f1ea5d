/*
 * Holds one room background: a display name, a condition quest id, a background id string, a time
 * range string, a locked flag, a publish time and unlock text. Initialize copies each from its
 * dictionary key and then calls AfterInitialize.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lorderix
{
	public class CharacterRoomsBackgroundBase : Entity
	{
		public CharacterRoomsBackgroundBase ()
		{
		}

		public int Id { get; private set; }
		public string DisplayName { get; private set; }
		public int ConditionQuestId { get; private set; }
		/// <summary>
		/// BackgroundId is a string although Id is an int, and the two are read from different
		/// keys.
		/// </summary>
		public string BackgroundId { get; private set; }
		/// <summary>
		/// TimeRange is a raw string and is not parsed here.
		/// </summary>
		public string TimeRange { get; private set; }
		/// <summary>
		/// Locked is read from the data as is, and this class never changes it after Initialize.
		/// </summary>
		public bool Locked { get; private set; }
		public DateTime PublishedAt { get; private set; }
		public string UnlockConditionText { get; private set; }
		public DateTime CreatedAt { get; private set; }
		public DateTime UpdatedAt { get; private set; }

		public override void Initialize (Dictionary<string, object> dictionary)
		{
			Id = dictionary.GetValue<int> (ValueKey.Id);
			DisplayName = dictionary.GetValue<string> (ValueKey.DisplayName);
			ConditionQuestId = dictionary.GetValue<int> (ValueKey.ConditionQuestId);
			BackgroundId = dictionary.GetValue<string> (ValueKey.BackgroundId);
			TimeRange = dictionary.GetValue<string> (ValueKey.TimeRange);
			Locked = dictionary.GetValue<bool> (ValueKey.Locked);
			PublishedAt = dictionary.GetValue<DateTime> (ValueKey.PublishedAt);
			UnlockConditionText = dictionary.GetValue<string> (ValueKey.UnlockConditionText);
			CreatedAt = dictionary.GetValue<DateTime> (ValueKey.CreatedAt);
			UpdatedAt = dictionary.GetValue<DateTime> (ValueKey.UpdatedAt);
			// Called last, so an override can use Locked and PublishedAt already set.
			AfterInitialize (dictionary);
		}

		protected virtual void AfterInitialize (Dictionary<string, object> dictionary)
		{
		}

		protected static class ValueKey
		{
			public const string Id = "id";
			public const string DisplayName = "display_name";
			public const string ConditionQuestId = "condition_quest_id";
			public const string BackgroundId = "background_id";
			public const string TimeRange = "time_range";
			public const string Locked = "locked";
			public const string PublishedAt = "published_at";
			public const string UnlockConditionText = "unlock_condition_text";
			public const string CreatedAt = "created_at";
			public const string UpdatedAt = "updated_at";
		}
	}
}
