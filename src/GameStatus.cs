namespace Lorderix
{
    /// <summary>
    /// The user's progress state, cast from game_status. IsTutorial() counts both 0 and tutorial
    /// as the tutorial.
    /// </summary>
    public enum GameStatus
    {
        tutorial = 1,
    }
}
