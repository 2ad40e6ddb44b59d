namespace Ru.Mirefen.AirhockeyVR.Game
{
    /// <summary>
    /// Phases of a game, from the menus through the intro and play to the ending.
    /// </summary>
    public enum GameStatus
    {
        Menu,
        MenuGamePlay,
        GameStarting,
        Game,
        Pause,
        GameEnding
    }
}
