/*
 * Sides of a network match: Owner, Guest, or Unknown.
 */
namespace Ru.Mirefen.AirhockeyVR.Networking.GameController
{
    public enum PlayerType
    {
        Owner,
        Guest,
        Unknown
    }
}
