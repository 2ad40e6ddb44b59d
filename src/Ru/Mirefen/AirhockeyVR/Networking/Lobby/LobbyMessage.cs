/*
 * One-byte lobby message kinds: notify, game request and cancel.
 */
namespace Ru.Mirefen.AirhockeyVR.Networking.Lobby
{
    public enum LobbyMessage : byte
    {
        Notify,
        GameRequest,
        CancelGameRequest
    }
}
