/*
 * Reports love level as the level-up count plus one, so 0 level-ups gives level 1.
 */
namespace Lorderix
{
    public class UserCharacter : UserCharacterBase
    {
		#region Properties

	public int LoveLevel
	{
	    get
	    {
		return LoveLevelUppedCount + 1;
	    }
	}

		#endregion
    }
}
