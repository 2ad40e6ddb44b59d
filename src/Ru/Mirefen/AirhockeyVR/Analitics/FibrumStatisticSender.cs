/*
 * Sends each statistic as a named event through FibrumAPI.Instance. Game start and game result
 * carry GameResult.ToEventData, and tries-left carries both counts. The session, app-open and
 * settings events ignore their argument and send an empty dictionary.
 */
using System.Collections.Generic;
using Assets.FibrumAPI.Scripts;
using Ru.Mirefen.AirhockeyVR.Analitics.Events;

namespace Ru.Mirefen.AirhockeyVR.Analitics
{
    /// <summary>
    /// Hands every event to the Fibrum SDK's statistics.
    /// </summary>
    public class FibrumStatisticSender : IStatisticSender
    {
        public void SendGameResult(GameResult gameResult)
        {
            FibrumAPI.Instance.SendEvent("GameResult", gameResult.ToEventData());
        }

        public void SendGameStart(GameResult gameResult)
        {
            // Uses the same data shape as the result. GameWatcher passes a fresh GameResult, so
            // the counts are 0 and the completion is Complete.
            FibrumAPI.Instance.SendEvent("GameStart", gameResult.ToEventData());
        }

        public void SendSessionInfo(SessionInfo info)
        {
            FibrumAPI.Instance.SendEvent("SessionInfo", new Dictionary<string, object>());
        }

        public void SendOpenAppEvent(OpenAppEvent openAppEvent)
        {
            FibrumAPI.Instance.SendEvent("OpenApp", new Dictionary<string, object>());
        }

        public void SendTriesLeft(int singlePlayerAvailable, int multiPlayerAvailable)
        {
            var data = new Dictionary<string, object>();
            // These key names differ from the ones UnityStatisticSender uses for the same counts.
            data["SinglePlayerTriesLeft"] = singlePlayerAvailable;
            data["MultiPlayerTriesLeft"] = multiPlayerAvailable;
            FibrumAPI.Instance.SendEvent("TriesLeft", data);
        }

        public void SendSettingsChangeEvent(SettingsChangeEvent settingsChangeEvent)
        {
            FibrumAPI.Instance.SendEvent("SettingsChange", new Dictionary<string, object>());
        }
    }
}
