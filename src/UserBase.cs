/*
 * Loads a user's profile and resource counters from a string-keyed dictionary. Initialize reads
 * each entry named in ValueKey through GetValue, converting to string, int or DateTime. It calls
 * AfterInitialize last, so subclass code sees every base property filled. Id is read as a string,
 * not an int, and all setters are private, so only Initialize changes these values.
 */
using System;
using System.Collections.Generic;

namespace Lorderix
{
	public class UserBase : Entity
	{
		public UserBase()
		{
		}

		public string Id{ get; private set;}

		public DateTime LoggedAt{ get; private set;}

		public string Name{ get; private set;}

		public int GameStatus{ get; private set;}

		public int CurrentTutorialId{ get; private set;}

		public int Exp{ get; private set;}

		/// <summary>
		/// Exp and Level are read independently; no level is derived from experience here.
		/// </summary>
		public int Level{ get; private set;}

		public int GachaPt{ get; private set;}

		public int CardExpPt{ get; private set;}

		/// <summary>
		/// St and StUpdatedAt come from separate entries and are stored as given; this class
		/// derives nothing from them. The same holds for Bp and BpUpdatedAt.
		/// </summary>
		public int St{ get; private set;}

		public DateTime StUpdatedAt{ get; private set;}

		public int Bp{ get; private set;}

		public DateTime BpUpdatedAt{ get; private set;}

		public int FavoriteDeckId{ get; private set;}

		public DateTime UpdatedAt{ get; private set;}

		public DateTime CreatedAt{ get; private set;}

		public override void Initialize(Dictionary<string, object> dictionary)
		{
			Id = dictionary.GetValue<string>(ValueKey.Id);
			LoggedAt = dictionary.GetValue<DateTime>(ValueKey.LoggedAt);
			Name = dictionary.GetValue<string>(ValueKey.Name);
			GameStatus = dictionary.GetValue<int>(ValueKey.GameStatus);
			CurrentTutorialId = dictionary.GetValue<int>(ValueKey.CurrentTutorialId);
			Exp = dictionary.GetValue<int>(ValueKey.Exp);
			Level = dictionary.GetValue<int>(ValueKey.Level);
			GachaPt = dictionary.GetValue<int>(ValueKey.GachaPt);
			CardExpPt = dictionary.GetValue<int>(ValueKey.CardExpPt);
			St = dictionary.GetValue<int>(ValueKey.St);
			StUpdatedAt = dictionary.GetValue<DateTime>(ValueKey.StUpdatedAt);
			Bp = dictionary.GetValue<int>(ValueKey.Bp);
			BpUpdatedAt = dictionary.GetValue<DateTime>(ValueKey.BpUpdatedAt);
			FavoriteDeckId = dictionary.GetValue<int>(ValueKey.FavoriteDeckId);
			UpdatedAt = dictionary.GetValue<DateTime>(ValueKey.UpdatedAt);
			CreatedAt = dictionary.GetValue<DateTime>(ValueKey.CreatedAt);

			// Runs after all sixteen assignments. The base version is empty, so overriding it is
			// the way to read extra user fields.
			AfterInitialize(dictionary);
		}

		protected virtual void AfterInitialize(Dictionary<string, object> dictionary)
		{
		}

		protected static class ValueKey
		{
			public const string Id = "id";
			public const string LoggedAt = "logged_at";
			public const string Name = "name";
			public const string GameStatus = "game_status";
			public const string CurrentTutorialId = "current_tutorial_id";
			public const string Exp = "exp";
			public const string Level = "level";
			public const string GachaPt = "gacha_pt";
			public const string CardExpPt = "card_exp_pt";
			public const string St = "st";
			public const string StUpdatedAt = "st_updated_at";
			public const string Bp = "bp";
			public const string BpUpdatedAt = "bp_updated_at";
			public const string FavoriteDeckId = "favorite_deck_id";
			public const string UpdatedAt = "updated_at";
			public const string CreatedAt = "created_at";
		}
	}
}
