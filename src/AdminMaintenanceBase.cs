/*
 * Holds one maintenance notice, a message with a begin and end time. Initialize reads it from a
 * string-keyed dictionary, filling each private-set property from its ValueKey entry, and then
 * calls the AfterInitialize hook for subclasses.
 */
using System;
using System.Collections.Generic;

namespace Lorderix
{
	public class AdminMaintenanceBase : Entity
	{
		public AdminMaintenanceBase ()
		{
		}

		public int Id { get; private set; }
		public string Message { get; private set; }
		public DateTime BeganAt { get; private set; }
		public DateTime EndedAt { get; private set; }
		public DateTime CreatedAt { get; private set; }
		public DateTime UpdatedAt { get; private set; }

		public override void Initialize (Dictionary<string, object> dictionary)
		{
			Id = dictionary.GetValue<int> (ValueKey.Id);
			Message = dictionary.GetValue<string> (ValueKey.Message);
			// BeganAt and EndedAt are stored as read, and nothing here checks that the end comes
			// after the start.
			BeganAt = dictionary.GetValue<DateTime> (ValueKey.BeganAt);
			EndedAt = dictionary.GetValue<DateTime> (ValueKey.EndedAt);
			CreatedAt = dictionary.GetValue<DateTime> (ValueKey.CreatedAt);
			UpdatedAt = dictionary.GetValue<DateTime> (ValueKey.UpdatedAt);
			AfterInitialize (dictionary);
		}

		protected virtual void AfterInitialize (Dictionary<string, object> dictionary)
		{
		}

		protected static class ValueKey
		{
			public const string Id = "id";
			public const string Message = "message";
			public const string BeganAt = "began_at";
			public const string EndedAt = "ended_at";
			public const string CreatedAt = "created_at";
			public const string UpdatedAt = "updated_at";
		}
	}
}
