/*
 * Treats both the tutorial status and an unset default GameStatus as tutorial, returning false for
 * every other status.
 */
using GameKit;


namespace Lorderix
{
    public static class GameStatusExtentions
    {
        public static bool IsTutorial(this GameStatus gameStatus)
        {
            if (gameStatus == default(GameStatus) || gameStatus == GameStatus.tutorial)
            {
                return true;
            }
            return false;
        }
    }
}
