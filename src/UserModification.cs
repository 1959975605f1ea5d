/*
 * Holds the changes a dictionary reports for a user: card and character diffs, newly unlocked
 * stories, experience before and after, and a level-to-experience table. Initialize fills every
 * property from that one dictionary, and GetCompositeDiffs filters the card diffs afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using Lorderix.UserModifications;

namespace Lorderix
{
    public class UserModification : Entity
    {
		#region Constants

	private static class ValueKey
	{
	    public const string CardDiffs = "card_diffs";
	    public const string CharacterDiffs = "character_diffs";
	    public const string UnlockedStories = "unlocked_stories";
	    public const string PreviousUserLevel = "previous_user_level";
	    public const string PreviousUserTotalExp = "previous_user_total_exp";
	    public const string CurrentUserTotalExp = "current_user_total_exp";
	    public const string LevelExpMap = "user_level_exp_map";
	}

		#endregion

		#region Properties
	
	public List<CardDiff> CardDiffs
	{
	    get;
	    private set;
	}

	public List<CharacterDiff> CharacterDiffs
	{
	    get;
	    private set;
	}

	public List<Story> UnlockedStories
	{
	    get;
	    private set;
	}

	public int PreviousUserLevel
	{
	    get;
	    private set;
	}

	public int PreviousUserTotalExp
	{
	    get;
	    private set;
	}

	public int CurrentUserTotalExp
	{
	    get;
	    private set;
	}

	public Dictionary<int, int> LevelExpMap
	{
	    get;
	    private set;
	}

		#endregion

		#region Methods

	public override void Initialize (Dictionary<string, object> dictionary)
	{
	    CardDiffs = ConvertToList<CardDiff> (dictionary.GetValue (ValueKey.CardDiffs));
	    CharacterDiffs = ConvertToList<CharacterDiff> (dictionary.GetValue (ValueKey.CharacterDiffs));
	    UnlockedStories = ConvertToList<Story> (dictionary.GetValue (ValueKey.UnlockedStories));
	    // Missing level and experience keys default to 0.
	    PreviousUserLevel = dictionary.GetValue<int> (ValueKey.PreviousUserLevel, 0);
	    PreviousUserTotalExp = dictionary.GetValue<int> (ValueKey.PreviousUserTotalExp, 0);
	    CurrentUserTotalExp = dictionary.GetValue<int> (ValueKey.CurrentUserTotalExp, 0);
	    // The map is filled only when the key exists and holds a non-null value; otherwise
	    // LevelExpMap stays null, so readers must check it.
	    if(dictionary.ContainsKey (ValueKey.LevelExpMap) && dictionary.GetValue (ValueKey.LevelExpMap) != null)
	    {
		// Keys arrive as strings and values as boxed objects, and both are parsed as integers;
		// {"5": 1200} gives 5 mapped to 1200.
		LevelExpMap = dictionary.GetValue<Dictionary<string, object>> (ValueKey.LevelExpMap)
				.ToDictionary (x => int.Parse (x.Key), x => int.Parse (x.Value.ToString ()));
	    }
	}

	public List<CardDiff> GetCompositeDiffs ()
	{
	    // Keeps only diffs whose amount changed, dropping those where just stats or level moved.
	    // CardDiffs is null until Initialize has run.
	    return CardDiffs.Where (a => a.NewAmount != a.PreviousAmount).ToList ();
	}
		#endregion
    }
}
