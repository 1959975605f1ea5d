/*
 * Holds one card's master data: the main and sub names, the owning character id, RareTypeId and
 * YearTypeId, the At and Df levels at init and at the two max stages, skill fields, enable and
 * published flags, and UnlockStoryId. Initialize copies every field from the dictionary key named
 * in ValueKey, in declaration order. It ends by calling AfterInitialize, so a subclass can add
 * derived values. Every setter is private, so Initialize is the only place these values change.
 */
using System;
using System.Collections.Generic;

namespace Lorderix
{
	public class CardBase : Entity
	{
		public CardBase ()
		{
		}

		/// <summary>
		/// Each property keeps its type default until Initialize runs, so an unset int reads 0 and
		/// an unset bool reads false.
		/// </summary>
		public int Id { get; private set; }
		public string MainName { get; private set; }
		public string SubName { get; private set; }
		public int CharacterId { get; private set; }
		public int RareTypeId { get; private set; }
		public int YearTypeId { get; private set; }
		public int OrderNum { get; private set; }
		/// <summary>
		/// There are three At values and three Df values: the init level and the Max1 and Max2
		/// levels, each read from its own key.
		/// </summary>
		public int AtInitLevel { get; private set; }
		public int AtMax1Level { get; private set; }
		public int AtMax2Level { get; private set; }
		public int DfInitLevel { get; private set; }
		public int DfMax1Level { get; private set; }
		public int DfMax2Level { get; private set; }
		public int SkillId { get; private set; }
		/// <summary>
		/// Enable and Published are separate flags read from separate keys, and this class does not
		/// combine them.
		/// </summary>
		public bool Enable { get; private set; }
		public bool Published { get; private set; }
		public int UnlockStoryId { get; private set; }
		/// <summary>
		/// SkillName and SkillComment are read directly from the dictionary next to SkillId, not
		/// looked up by it.
		/// </summary>
		public string SkillName { get; private set; }
		public string SkillComment { get; private set; }
		public string Description { get; private set; }
		/// <summary>
		/// Nested dictionary of comments, and its keys are not read here.
		/// </summary>
		public Dictionary<string, object> CommentsMapBase { get; private set; }
		public DateTime CreatedAt { get; private set; }
		public DateTime UpdatedAt { get; private set; }

		public override void Initialize (Dictionary<string, object> dictionary)
		{
			Id = dictionary.GetValue<int> (ValueKey.Id);
			MainName = dictionary.GetValue<string> (ValueKey.MainName);
			SubName = dictionary.GetValue<string> (ValueKey.SubName);
			CharacterId = dictionary.GetValue<int> (ValueKey.CharacterId);
			RareTypeId = dictionary.GetValue<int> (ValueKey.RareTypeId);
			YearTypeId = dictionary.GetValue<int> (ValueKey.YearTypeId);
			OrderNum = dictionary.GetValue<int> (ValueKey.OrderNum);
			AtInitLevel = dictionary.GetValue<int> (ValueKey.AtInitLevel);
			AtMax1Level = dictionary.GetValue<int> (ValueKey.AtMax1Level);
			AtMax2Level = dictionary.GetValue<int> (ValueKey.AtMax2Level);
			DfInitLevel = dictionary.GetValue<int> (ValueKey.DfInitLevel);
			DfMax1Level = dictionary.GetValue<int> (ValueKey.DfMax1Level);
			DfMax2Level = dictionary.GetValue<int> (ValueKey.DfMax2Level);
			SkillId = dictionary.GetValue<int> (ValueKey.SkillId);
			Enable = dictionary.GetValue<bool> (ValueKey.Enable);
			Published = dictionary.GetValue<bool> (ValueKey.Published);
			UnlockStoryId = dictionary.GetValue<int> (ValueKey.UnlockStoryId);
			SkillName = dictionary.GetValue<string> (ValueKey.SkillName);
			SkillComment = dictionary.GetValue<string> (ValueKey.SkillComment);
			Description = dictionary.GetValue<string> (ValueKey.Description);
			CommentsMapBase = dictionary.GetValue<Dictionary<string, object>> (ValueKey.CommentsMap);
			CreatedAt = dictionary.GetValue<DateTime> (ValueKey.CreatedAt);
			UpdatedAt = dictionary.GetValue<DateTime> (ValueKey.UpdatedAt);
			// Runs after all base fields, including CommentsMapBase, so an override can read them.
			AfterInitialize (dictionary);
		}

		protected virtual void AfterInitialize (Dictionary<string, object> dictionary)
		{
		}

		/// <summary>
		/// Key strings are the property names in snake_case with the digits kept, such as
		/// at_max1_level.
		/// </summary>
		protected static class ValueKey
		{
			public const string Id = "id";
			public const string MainName = "main_name";
			public const string SubName = "sub_name";
			public const string CharacterId = "character_id";
			public const string RareTypeId = "rare_type_id";
			public const string YearTypeId = "year_type_id";
			public const string OrderNum = "order_num";
			public const string AtInitLevel = "at_init_level";
			public const string AtMax1Level = "at_max1_level";
            public const string AtMax2Level = "at_max2_level";
			public const string DfInitLevel = "df_init_level";
			public const string DfMax1Level = "df_max1_level";
            public const string DfMax2Level = "df_max2_level";
			public const string SkillId = "skill_id";
			public const string Enable = "enable";
			public const string Published = "published";
			public const string UnlockStoryId = "unlock_story_id";
			public const string SkillName = "skill_name";
			public const string SkillComment = "skill_comment";
			public const string Description = "description";
			public const string CommentsMap = "comments_map";
			public const string CreatedAt = "created_at";
			public const string UpdatedAt = "updated_at";
		}
	}
}
