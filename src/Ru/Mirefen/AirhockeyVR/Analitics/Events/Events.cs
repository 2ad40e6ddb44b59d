/*
 * Empty event types; the senders attach no data from them.
 */
namespace Ru.Mirefen.AirhockeyVR.Analitics.Events
{
    public class SessionInfo
    {
    }

    public class OpenAppEvent
    {
    }

    public class SettingsChangeEvent
    {
    }
}
