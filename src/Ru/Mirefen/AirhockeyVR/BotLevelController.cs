/*
 * Holds the bot difficulty levels, numbered from Easy as 0.
 */
namespace Ru.Mirefen.AirhockeyVR
{
    public class BotLevelController
    {
        public enum Level
        {
            Easy = 0,
            Medium,
            Hard
        }
    }
}
