/*
 * Holds an empty GameStarter class with only a default constructor.
 */
namespace Ru.Mirefen.AirhockeyVR.Networking.Lobby
{
	public class GameStarter
	{
		public GameStarter()
		{
		}
	}
}
