/*
 * Concrete story actress type; all of its members come from StoryActressBase.
 */
namespace Lorderix
{
    public class StoryActress : StoryActressBase
    {
    }
}
