/*
 * Holds one achievement record read from a string-keyed dictionary. Initialize copies each field
 * from the key named in ValueKey into a property with a private setter. It then calls
 * AfterInitialize, so a subclass can read further entries once every base property is set. The two
 * map properties hold nested dictionaries whose entries this class does not read.
 */
using System;
using System.Collections.Generic;

namespace Lorderix
{
	public class AchievementBase : Entity
	{
		public AchievementBase ()
		{
		}

		/// <summary>
		/// Only Initialize sets these properties; before that call each one holds its type default,
		/// such as 0, null or DateTime.MinValue.
		/// </summary>
		public int Id { get; private set; }
		public string Type { get; private set; }
		public string Name { get; private set; }
		public string Description { get; private set; }
		public int Group { get; private set; }
		public int Level { get; private set; }
        public Dictionary<string, object> ConditionMap { get; private set; }
        public Dictionary<string, object> ContentMapBase { get; private set; }
        public string LinkSceneControllerName { get; private set; }
		public DateTime CreatedAt { get; private set; }
		public DateTime UpdatedAt { get; private set; }

		public override void Initialize (Dictionary<string, object> dictionary)
		{
			Id = dictionary.GetValue<int> (ValueKey.Id);
			Type = dictionary.GetValue<string> (ValueKey.Type);
			Name = dictionary.GetValue<string> (ValueKey.Name);
			Description = dictionary.GetValue<string> (ValueKey.Description);
			Group = dictionary.GetValue<int> (ValueKey.Group);
			Level = dictionary.GetValue<int> (ValueKey.Level);
			ConditionMap = dictionary.GetValue<Dictionary<string, object>> (ValueKey.ConditionMap);
			ContentMapBase = dictionary.GetValue<Dictionary<string, object>> (ValueKey.ContentMap);
			LinkSceneControllerName = dictionary.GetValue<string> (ValueKey.LinkSceneControllerName);
			CreatedAt = dictionary.GetValue<DateTime> (ValueKey.CreatedAt);
			UpdatedAt = dictionary.GetValue<DateTime> (ValueKey.UpdatedAt);
			// Runs last, so an override sees every property above already filled.
			AfterInitialize (dictionary);
		}

		protected virtual void AfterInitialize (Dictionary<string, object> dictionary)
		{
		}

		/// <summary>
		/// Maps each property to its dictionary key, and is protected so subclasses can reuse the
		/// same names in AfterInitialize.
		/// </summary>
		protected static class ValueKey
		{
			public const string Id = "id";
			public const string Type = "type";
			public const string Name = "name";
			public const string Description = "description";
			public const string Group = "group";
			public const string Level = "level";
			public const string ConditionMap = "condition_map";
			public const string ContentMap = "content_map";
			public const string LinkSceneControllerName = "link_scene_controller_name";
			public const string CreatedAt = "created_at";
			public const string UpdatedAt = "updated_at";
		}
	}
}
