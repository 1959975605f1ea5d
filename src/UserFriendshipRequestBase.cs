/*
 * Holds one friendship request read from a dictionary. It has a string Id, the requestee's and the
 * requestor's user ids, and two timestamps. Initialize then calls AfterInitialize.
 */
using System;
using System.Collections.Generic;

namespace Lorderix
{
	public class UserFriendshipRequestBase : Entity
	{
		/// <summary>
		/// The record has no UserId field. The two parties are told apart only by the keys
		/// "requestee_id" and "requestor_id".
		/// </summary>
		public string RequesteeId { get; private set; }
		public string Id { get; private set; }
		public string RequestorId { get; private set; }
		public DateTime UpdatedAt { get; private set; }
		public DateTime CreatedAt { get; private set; }

		public override void Initialize(Dictionary<string, object> dictionary)
		{
			RequesteeId = dictionary.GetValue<string>(ValueKey.RequesteeId);
			Id = dictionary.GetValue<string>(ValueKey.Id);
			RequestorId = dictionary.GetValue<string>(ValueKey.RequestorId);
			UpdatedAt = dictionary.GetValue<DateTime>(ValueKey.UpdatedAt);
			CreatedAt = dictionary.GetValue<DateTime>(ValueKey.CreatedAt);

			AfterInitialize(dictionary);
		}

		protected virtual void AfterInitialize(Dictionary<string, object> dictionary)
		{
		}

		protected static class ValueKey
		{
			public const string RequesteeId = "requestee_id";
			public const string Id = "id";
			public const string RequestorId = "requestor_id";
			public const string UpdatedAt = "updated_at";
			public const string CreatedAt = "created_at";
		}
	}
}
