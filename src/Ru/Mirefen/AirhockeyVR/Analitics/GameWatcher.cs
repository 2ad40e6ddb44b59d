/*
 * A single lazily created instance builds GameResult values and hands them to StatisticSender. A
 * game start always carries an empty result, with both counts 0 and completion Complete.
 */
namespace Ru.Mirefen.AirhockeyVR.Analitics
{
    /// <summary>
    /// Reports the start and the result of each game through StatisticSender.
    /// </summary>
    public class GameWatcher
    {
        private static GameWatcher instance;

        public static GameWatcher Instance
        {
            // Created on the first read of Instance and reused afterwards.
            get { return instance ?? (instance = new GameWatcher()); }
        }

        public void StartGame()
        {
            StatisticSender.SendGameStart(new GameResult());
        }

        public void SendGameResult(int myCount, int rivalCount, GameResult.CompletionType completionType)
        {
            StatisticSender.SendGameResult(new GameResult
            {
                MyCount = myCount,
                RivalCount = rivalCount,
                Completion = completionType
            });
        }
    }
}
