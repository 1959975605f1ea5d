/*
 * Holds one character's master data: names, description, year and class type ids, an ordering
 * number, body measurements, text profile fields and the id of a normal card. Initialize reads
 * each value from the dictionary key in ValueKey, in declaration order. It ends with
 * AfterInitialize, so subclasses can add their own fields.
 */
using System;
using System.Collections.Generic;

namespace Lorderix
{
	public class CharacterBase : Entity
	{
		public CharacterBase ()
		{
		}

		public int Id { get; private set; }
		/// <summary>
		/// Name and FirstName come from separate keys, name and first_name, and are not joined
		/// here.
		/// </summary>
		public string Name { get; private set; }
		public string FirstName { get; private set; }
		public string Description { get; private set; }
		/// <summary>
		/// YearTypeId and ClassTypeId are stored as raw ints.
		/// </summary>
		public int YearTypeId { get; private set; }
		public int ClassTypeId { get; private set; }
		public int OrderNum { get; private set; }
		/// <summary>
		/// Height, Weight, Bust, Waist and Hip are plain ints, and no unit is attached or checked
		/// here.
		/// </summary>
		public int Height { get; private set; }
		public int Weight { get; private set; }
		public int Bust { get; private set; }
		public int Waist { get; private set; }
		public int Hip { get; private set; }
		public string BloodType { get; private set; }
		/// <summary>
		/// Birthday is a string rather than a DateTime, and no date parsing happens in this class.
		/// </summary>
		public string Birthday { get; private set; }
		public string Color { get; private set; }
		public string Family { get; private set; }
		public string Hobby { get; private set; }
		/// <summary>
		/// NormalCardId only holds a card id, and this class does not load the card.
		/// </summary>
		public int NormalCardId { get; private set; }
		public DateTime CreatedAt { get; private set; }
		public DateTime UpdatedAt { get; private set; }

		public override void Initialize (Dictionary<string, object> dictionary)
		{
			Id = dictionary.GetValue<int> (ValueKey.Id);
			Name = dictionary.GetValue<string> (ValueKey.Name);
			FirstName = dictionary.GetValue<string> (ValueKey.FirstName);
			Description = dictionary.GetValue<string> (ValueKey.Description);
			YearTypeId = dictionary.GetValue<int> (ValueKey.YearTypeId);
			ClassTypeId = dictionary.GetValue<int> (ValueKey.ClassTypeId);
			OrderNum = dictionary.GetValue<int> (ValueKey.OrderNum);
			Height = dictionary.GetValue<int> (ValueKey.Height);
			Weight = dictionary.GetValue<int> (ValueKey.Weight);
			Bust = dictionary.GetValue<int> (ValueKey.Bust);
			Waist = dictionary.GetValue<int> (ValueKey.Waist);
			Hip = dictionary.GetValue<int> (ValueKey.Hip);
			BloodType = dictionary.GetValue<string> (ValueKey.BloodType);
			Birthday = dictionary.GetValue<string> (ValueKey.Birthday);
			Color = dictionary.GetValue<string> (ValueKey.Color);
			Family = dictionary.GetValue<string> (ValueKey.Family);
			Hobby = dictionary.GetValue<string> (ValueKey.Hobby);
			NormalCardId = dictionary.GetValue<int> (ValueKey.NormalCardId);
			CreatedAt = dictionary.GetValue<DateTime> (ValueKey.CreatedAt);
			UpdatedAt = dictionary.GetValue<DateTime> (ValueKey.UpdatedAt);
			// Last, so an override reads the fields above already set.
			AfterInitialize (dictionary);
		}

		protected virtual void AfterInitialize (Dictionary<string, object> dictionary)
		{
		}

		/// <summary>
		/// Protected so a subclass can read further entries in AfterInitialize using the same key
		/// names.
		/// </summary>
		protected static class ValueKey
		{
			public const string Id = "id";
			public const string Name = "name";
			public const string FirstName = "first_name";
			public const string Description = "description";
			public const string YearTypeId = "year_type_id";
			public const string ClassTypeId = "class_type_id";
			public const string OrderNum = "order_num";
			public const string Height = "height";
			public const string Weight = "weight";
			public const string Bust = "bust";
			public const string Waist = "waist";
			public const string Hip = "hip";
			public const string BloodType = "blood_type";
			public const string Birthday = "birthday";
			public const string Color = "color";
			public const string Family = "family";
			public const string Hobby = "hobby";
			public const string NormalCardId = "normal_card_id";
			public const string Greet = "greet";
			public const string BirthdayComments = "birthday_comments";
			public const string CreatedAt = "created_at";
			public const string UpdatedAt = "updated_at";
		}
	}
}
