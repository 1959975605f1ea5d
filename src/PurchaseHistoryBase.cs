/*
 * Maps one purchase record, given as a string-keyed dictionary, onto read-only properties.
 * Initialize looks up each field under its snake_case key from ValueKey and converts it with
 * GetValue to the property's type. It then calls AfterInitialize, so a subclass can read further
 * entries once every base property is set. All setters are private, so Initialize is the only code
 * that fills these properties, and calling it again overwrites every one of them.
 */
using System;
using System.Collections.Generic;

namespace Lorderix
{
	public class PurchaseHistoryBase : Entity
	{
		public PurchaseHistoryBase()
		{
		}

		public int Id{ get; private set;}

		public string UserId{ get; private set;}

		public int ContentTypeId{ get; private set;}

		public int ContentId{ get; private set;}

		public int Price{ get; private set;}

		public string OrderId{ get; private set;}

		public int StatusId{ get; private set;}

		public int Amount{ get; private set;}

		public int DeviceTypeId{ get; private set;}

		public DateTime FinishedAt{ get; private set;}

		public DateTime CreatedAt{ get; private set;}

		public DateTime UpdatedAt{ get; private set;}

		/// <summary>
		/// Order matters here: the hook runs last, so an override of AfterInitialize can read Id,
		/// Price, Amount and the rest. Moving the call earlier would hand it default values.
		/// </summary>
		public override void Initialize(Dictionary<string, object> dictionary)
		{
			Id = dictionary.GetValue<int>(ValueKey.Id);
			UserId = dictionary.GetValue<string>(ValueKey.UserId);
			ContentTypeId = dictionary.GetValue<int>(ValueKey.ContentTypeId);
			ContentId = dictionary.GetValue<int>(ValueKey.ContentId);
			Price = dictionary.GetValue<int>(ValueKey.Price);
			OrderId = dictionary.GetValue<string>(ValueKey.OrderId);
			StatusId = dictionary.GetValue<int>(ValueKey.StatusId);
			Amount = dictionary.GetValue<int>(ValueKey.Amount);
			DeviceTypeId = dictionary.GetValue<int>(ValueKey.DeviceTypeId);
			FinishedAt = dictionary.GetValue<DateTime>(ValueKey.FinishedAt);
			CreatedAt = dictionary.GetValue<DateTime>(ValueKey.CreatedAt);
			UpdatedAt = dictionary.GetValue<DateTime>(ValueKey.UpdatedAt);

			AfterInitialize(dictionary);
		}

		protected virtual void AfterInitialize(Dictionary<string, object> dictionary)
		{
		}

		/// <summary>
		/// These keys are protected so subclasses can read extra entries with the same key names.
		/// Renaming a constant changes which dictionary entry feeds the property.
		/// </summary>
		protected static class ValueKey
		{
			public const string Id = "id";
			public const string UserId = "user_id";
			public const string ContentTypeId = "content_type_id";
			public const string ContentId = "content_id";
			public const string Price = "price";
			public const string OrderId = "order_id";
			public const string StatusId = "status_id";
			public const string Amount = "amount";
			public const string DeviceTypeId = "device_type_id";
			public const string FinishedAt = "finished_at";
			public const string CreatedAt = "created_at";
			public const string UpdatedAt = "updated_at";
		}
	}
}
