/*
 * The contract both senders meet: one method per event, each turning its argument into a named
 * event of its own analytics service.
 */
using Ru.Mirefen.AirhockeyVR.Analitics.Events;

namespace Ru.Mirefen.AirhockeyVR.Analitics
{
    public interface IStatisticSender
    {
        void SendGameResult(GameResult gameResult);
        void SendGameStart(GameResult gameResult);
        void SendSessionInfo(SessionInfo info);
        void SendOpenAppEvent(OpenAppEvent openAppEvent);
        void SendTriesLeft(int singlePlayerAvailable, int multiPlayerAvailable);
        void SendSettingsChangeEvent(SettingsChangeEvent settingsChangeEvent);
    }
}
