/*
 * Album-namespace character row with no behaviour beyond its base class.
 */
namespace Lorderix.Albums
{
	public class CharacterListItem : AbstractCharacterListItem
	{
	}
}
