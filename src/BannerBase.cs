/*
 * Describes one banner record: an image asset code, an ordering number, a begin and end time, and
 * a controller type with its parameters. Initialize copies all of these from a string-keyed
 * dictionary. It then calls AfterInitialize, so a subclass can derive its own values from the
 * filled properties.
 */
using System;
using System.Collections.Generic;

namespace Lorderix
{
	public class BannerBase : Entity
	{
		public BannerBase ()
		{
		}

		public int Id { get; private set; }
		public int SceneTypeId { get; private set; }
		public int OrderNum { get; private set; }
		public string ImageAssetCode { get; private set; }
		public DateTime BeganAt { get; private set; }
		public DateTime EndedAt { get; private set; }
		public string ControllerType { get; private set; }
		/// <summary>
		/// Nested dictionary of parameters, and this class does not look inside it.
		/// </summary>
		public Dictionary<string, object> ParameterMapBase { get; private set; }
		public DateTime CreatedAt { get; private set; }
		public DateTime UpdatedAt { get; private set; }

		public override void Initialize (Dictionary<string, object> dictionary)
		{
			Id = dictionary.GetValue<int> (ValueKey.Id);
			SceneTypeId = dictionary.GetValue<int> (ValueKey.SceneTypeId);
			// OrderNum is copied as read, and this class does no sorting by it.
			OrderNum = dictionary.GetValue<int> (ValueKey.OrderNum);
			ImageAssetCode = dictionary.GetValue<string> (ValueKey.ImageAssetCode);
			BeganAt = dictionary.GetValue<DateTime> (ValueKey.BeganAt);
			EndedAt = dictionary.GetValue<DateTime> (ValueKey.EndedAt);
			ControllerType = dictionary.GetValue<string> (ValueKey.ControllerType);
			ParameterMapBase = dictionary.GetValue<Dictionary<string, object>> (ValueKey.ParameterMap);
			CreatedAt = dictionary.GetValue<DateTime> (ValueKey.CreatedAt);
			UpdatedAt = dictionary.GetValue<DateTime> (ValueKey.UpdatedAt);
			// Called after every field is set, so overrides can rely on them.
			AfterInitialize (dictionary);
		}

		protected virtual void AfterInitialize (Dictionary<string, object> dictionary)
		{
		}

		/// <summary>
		/// Key names in snake_case, as they appear in the source dictionary.
		/// </summary>
		protected static class ValueKey
		{
			public const string Id = "id";
			public const string SceneTypeId = "scene_type_id";
			public const string OrderNum = "order_num";
			public const string ImageAssetCode = "image_asset_code";
			public const string BeganAt = "began_at";
			public const string EndedAt = "ended_at";
			public const string ControllerType = "controller_type";
			public const string ParameterMap = "parameter_map";
			public const string CreatedAt = "created_at";
			public const string UpdatedAt = "updated_at";
		}
	}
}
