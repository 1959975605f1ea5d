/*
 * Describes one card's state before and after a user update, read from a single dictionary by
 * Initialize. Previous values and the new At, Df, evolved flag, amount and limit-broken count are
 * stored from keys. The new level, experience, max level and special flag are read live from the
 * embedded UserCard instead.
 */
using System;
using System.Collections.Generic;

namespace Lorderix.UserModifications
{
	public class CardDiff : Entity
	{
		#region Constants

		/// <summary>
		/// Dictionary keys for the fields; each Previous/New pair names the same value before and
		/// after the change.
		/// </summary>
		private static class ValueKey
		{
		    public const string UserCard = "user_card";
		    public const string Card = "card";
		    public const string Type = "type";

		    public const string PreviousLevel = "previous_level";
		    public const string PreviousExp = "previous_exp";
		    public const string PreviousMaxLevel = "previous_max_level";
		    public const string PreviousAt = "previous_at";
		    public const string PreviousDf = "previous_df";
		    public const string PreviousEvolved = "previous_evolved";
		    public const string PreviousSpecial = "previous_special";
		    public const string PreviousAmount = "previous_amount";
		    public const string PreviousLimitBrokenCount = "previous_limit_broken_count";
		    public const string PreviousNormalizedExpInLevel = "previous_normalized_exp_in_level";

		    public const string NewAt = "new_at";
		    public const string NewDf = "new_df";
		    public const string NewEvolved = "new_evolved";
		    public const string NewAmount = "new_amount";
		    public const string NewLimitBrokenCount = "new_limit_broken_count";
		    public const string NewNormalizedExpInLevel = "new_normalized_exp_in_level";
		}

		#endregion

		#region Properties
		
		/// <summary>
		/// The card after the change; NewLevel, NewExp, NewMaxLevel and NewSpecial read from it.
		/// </summary>
		public UserCard UserCard { get; private set; }

		public Card Card { get; private set; }

		/// <summary>
		/// Kept as the raw string from the type key.
		/// </summary>
		public string Type { get; private set; }

		public int PreviousLevel { get; private set; }

		public int PreviousExp { get; private set; }

		public int PreviousMaxLevel { get; private set; }

		public int PreviousAt { get; private set; }

		public int PreviousDf { get; private set; }

		public bool PreviousEvolved { get; private set; }

		public bool PreviousSpecial { get; private set; }

		/// <summary>
		/// UserModification.GetCompositeDiffs compares this with NewAmount to keep only diffs whose
		/// amount changed.
		/// </summary>
		public int PreviousAmount { get; private set; }

        public int PreviousLimitBrokenCount { get; private set; }

		public int NewAt { get; private set; }

		public int NewDf { get; private set; }

		public bool NewEvolved { get; private set; }

		public int NewAmount { get; private set; }

        public int NewLimitBrokenCount { get; private set; }

	        /// <summary>
	        /// Not stored: read from UserCard on every access, so it reflects that object's current
	        /// state and throws if UserCard is null.
	        /// </summary>
	        public int NewLevel
	        {
	            get
	            {
	                return this.UserCard.Level;
	            }
	        }

	        public int NewExp
	        {
	            get
	            {
	                return this.UserCard.Exp;
	            }
	        }

	        public int NewMaxLevel
	        {
	            get
	            {
	                return this.UserCard.CurrentMaxLevel;
	            }
	        }

	        /// <summary>
	        /// Unlike NewEvolved, which is read from new_evolved, this flag comes from UserCard
	        /// rather than from a key.
	        /// </summary>
	        public bool NewSpecial
	        {
	            get
	            {
	                return this.UserCard.Special;
	            }
	        }

	    /// <summary>
	    /// True only on a change from false to true; both true gives false, and so does true then
	    /// false.
	    /// </summary>
	    public bool EvolvedNow
	    {
	        get
	        {
	           return NewEvolved && !PreviousEvolved;
	        }
	    }

		#endregion

		#region Methods


        /// <summary>
        /// The nested user_card and card values become objects through ConvertTo, and the remaining
        /// fields are read by key as strings, ints or bools.
        /// </summary>
        public override void Initialize(Dictionary<string, object> dictionary)
        {
                this.UserCard = ConvertTo<UserCard> (dictionary.GetValue(ValueKey.UserCard));
                this.Card = ConvertTo<Card> (dictionary.GetValue(ValueKey.Card));
                Type = dictionary.GetValue<string> (ValueKey.Type);
                PreviousLevel = dictionary.GetValue<int> (ValueKey.PreviousLevel);
                PreviousExp = dictionary.GetValue<int> (ValueKey.PreviousExp);
                PreviousMaxLevel = dictionary.GetValue<int> (ValueKey.PreviousMaxLevel);
                PreviousAt = dictionary.GetValue<int> (ValueKey.PreviousAt);
                PreviousDf = dictionary.GetValue<int> (ValueKey.PreviousDf);
                PreviousEvolved = dictionary.GetValue<bool> (ValueKey.PreviousEvolved);
                PreviousSpecial = dictionary.GetValue<bool> (ValueKey.PreviousSpecial);
                PreviousAmount = dictionary.GetValue<int> (ValueKey.PreviousAmount);
                PreviousLimitBrokenCount = dictionary.GetValue<int> (ValueKey.PreviousLimitBrokenCount);
				NewAt = dictionary.GetValue<int> (ValueKey.NewAt);
                NewDf = dictionary.GetValue<int> (ValueKey.NewDf);
                NewEvolved = dictionary.GetValue<bool> (ValueKey.NewEvolved);
                NewAmount = dictionary.GetValue<int> (ValueKey.NewAmount);
                NewLimitBrokenCount = dictionary.GetValue<int> (ValueKey.NewLimitBrokenCount);

		}
	

		#endregion


	}
}
