namespace Ru.Mirefen.AirhockeyVR
{
    /// <summary>
    /// Player1 and Player2 pick respawn points and prefabs; Main is the local player and Bot the other one.
    /// </summary>
    public enum PlayerType
    {
        Player1,
        Player2,
        Main,
        Bot
    }
}
