/*
 * Concrete entity for info records; it adds nothing to its base.
 */
namespace Lorderix
{
	public class Info : InfoBase
	{
	}
}
