using System.Collections.Generic;

namespace Lorderix
{
    /// <summary>
    /// Deck slots as nullable ints.
    /// </summary>
    public class UserDeck : UserDeckBase
    {
		#region Properties

	public List<int?> CardIds
	{
	    get;
	    private set;
	}

		#endregion
		#region Methods

	protected override void AfterInitialize (Dictionary<string, object> dictionary)
	{
	    base.AfterInitialize (dictionary);
	    // Every slot is parsed, and a null entry becomes null.
	    CardIds = CardIdsBase.ConvertAll (a => a == null ? (int?)null : (int?)int.Parse (a.ToString ()));
	}

		#endregion
    }

}
