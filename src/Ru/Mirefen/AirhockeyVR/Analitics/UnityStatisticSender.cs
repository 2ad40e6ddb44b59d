/*
 * Sends each statistic as a Unity Analytics custom event with a snake_case name. Game start and
 * game result carry GameResult.ToEventData. The session, app-open and settings events ignore their
 * argument and send an empty dictionary.
 */
using System.Collections.Generic;
using Ru.Mirefen.AirhockeyVR.Analitics.Events;
using UnityEngine.Analytics;

namespace Ru.Mirefen.AirhockeyVR.Analitics
{
    /// <summary>
    /// Hands every event to Unity Analytics as a custom event.
    /// </summary>
    public class UnityStatisticSender : IStatisticSender
    {
        public void SendGameResult(GameResult gameResult)
        {
            Analytics.CustomEvent("game_result", gameResult.ToEventData());
        }

        public void SendGameStart(GameResult gameResult)
        {
            // The start event reuses the result's fields, which are 0 and Complete when
            // GameWatcher sends it.
            Analytics.CustomEvent("game_start", gameResult.ToEventData());
        }

        public void SendSessionInfo(SessionInfo info)
        {
            Analytics.CustomEvent("session_info", new Dictionary<string, object>());
        }

        public void SendOpenAppEvent(OpenAppEvent openAppEvent)
        {
            Analytics.CustomEvent("open_app", new Dictionary<string, object>());
        }

        public void SendTriesLeft(int singlePlayerAvailable, int multiPlayerAvailable)
        {
            // The counts go under single_player and multi_player, not the key names the other
            // sender uses.
            Analytics.CustomEvent("tries_left", new Dictionary<string, object>
            {
                { "single_player", singlePlayerAvailable },
                { "multi_player", multiPlayerAvailable }
            });
        }

        public void SendSettingsChangeEvent(SettingsChangeEvent settingsChangeEvent)
        {
            Analytics.CustomEvent("settings_change", new Dictionary<string, object>());
        }
    }
}
