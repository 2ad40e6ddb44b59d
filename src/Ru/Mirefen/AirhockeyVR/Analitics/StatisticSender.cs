/*
 * Fans each analytics event out to a fixed list of senders behind a lazily created static
 * singleton. Every public method forwards its arguments unchanged to each registered sender, so
 * callers never hold an instance.
 */
using Ru.Mirefen.AirhockeyVR.Analitics;
using Ru.Mirefen.AirhockeyVR.Analitics.Events;
using System.Collections.Generic;

namespace Ru.Mirefen.AirhockeyVR.Analitics
{
    public class StatisticSender
    {
        private static StatisticSender instance;
        
        List<IStatisticSender> senders = new List<IStatisticSender>();

        /// <summary>
        /// Registration order is call order: the Unity sender receives each event before the second
        /// sender. If either throws, List.ForEach stops, so later senders miss that event.
        /// </summary>
        StatisticSender()
        {
            senders.Add(new UnityStatisticSender());
            senders.Add(new FibrumStatisticSender());
        }

        private static StatisticSender Instance
        {
            get
            {
                // Builds the instance, and with it both senders, on the first static send call.
                return instance ?? (instance = new StatisticSender());
            }
        }

        public static void SendGameResult(GameResult gameResult)
        {
            Instance.senders.ForEach(x => x.SendGameResult(gameResult));
        }

        public static void SendGameStart(GameResult gameResult)
        {
            Instance.senders.ForEach(x => x.SendGameStart(gameResult));
        }

        public static void SendSessionInfo(SessionInfo info)
        {
            Instance.senders.ForEach(x => x.SendSessionInfo(info));
        }
        
        public static void SendOpenAppEvent(OpenAppEvent openAppEvent)
        {
            Instance.senders.ForEach(x => x.SendOpenAppEvent(openAppEvent));
        }

        /// <summary>
        /// Both counts pass through unchanged to every sender.
        /// </summary>
        public static void SendTriesLeft(int singlePlayerAvailable, int multiPlayerAvailable)
        {
            Instance.senders.ForEach(x => x.SendTriesLeft(singlePlayerAvailable, multiPlayerAvailable));
        }
        
        public static void SendSettingsChangeEvent(SettingsChangeEvent settingsChangeEvent)
        {
            Instance.senders.ForEach(x => x.SendSettingsChangeEvent(settingsChangeEvent));
        }
    }
}
