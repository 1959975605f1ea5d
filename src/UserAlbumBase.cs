/*
 * Maps one user's album entry for a card onto read-only properties. Initialize reads UserId and
 * CardId, four bool flags and two timestamps through GetValue by their snake_case keys, then calls
 * AfterInitialize for subclass processing.
 */
using System;
using System.Collections.Generic;

namespace Lorderix
{
	public class UserAlbumBase : Entity
	{
		public UserAlbumBase()
		{
		}

		public string UserId{ get; private set;}

		public int CardId{ get; private set;}

		public bool Evolved{ get; private set;}

		public bool Special{ get; private set;}

		/// <summary>
		/// Read from its own evolved_and_special entry, not computed from Evolved and Special. The
		/// three flags are set independently, and nothing here keeps them consistent.
		/// </summary>
		public bool EvolvedAndSpecial{ get; private set;}

		/// <summary>
		/// A bool flag read with GetValue&lt;bool&gt;, not a numeric value.
		/// </summary>
		public bool UsagePtMax{ get; private set;}

		public DateTime UpdatedAt{ get; private set;}

		public DateTime CreatedAt{ get; private set;}

		public override void Initialize(Dictionary<string, object> dictionary)
		{
			UserId = dictionary.GetValue<string>(ValueKey.UserId);
			CardId = dictionary.GetValue<int>(ValueKey.CardId);
			Evolved = dictionary.GetValue<bool>(ValueKey.Evolved);
			Special = dictionary.GetValue<bool>(ValueKey.Special);
			EvolvedAndSpecial = dictionary.GetValue<bool>(ValueKey.EvolvedAndSpecial);
			UsagePtMax = dictionary.GetValue<bool>(ValueKey.UsagePtMax);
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
			public const string CardId = "card_id";
			public const string Evolved = "evolved";
			public const string Special = "special";
			public const string EvolvedAndSpecial = "evolved_and_special";
			public const string UsagePtMax = "usage_pt_max";
			public const string UpdatedAt = "updated_at";
			public const string CreatedAt = "created_at";
		}
	}
}
