/*
 * The end state of one game, turned into the data map that both statistic senders attach.
 */
using System.Collections.Generic;

namespace Ru.Mirefen.AirhockeyVR.Analitics
{
    public class GameResult
    {
        public enum CompletionType
        {
            Complete,
            HardExit
        }

        public int MyCount;
        public int RivalCount;
        public CompletionType Completion;

        public Dictionary<string, object> ToEventData()
        {
            // The completion goes out as the enum name, for example "HardExit". Unset fields give
            // 0, 0 and "Complete".
            return new Dictionary<string, object>
            {
                { "my_count", MyCount },
                { "rival_count", RivalCount },
                { "completion", Completion.ToString() }
            };
        }
    }
}
