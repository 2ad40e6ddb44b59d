/*
 * Counts the games played without a purchase, stored in PlayerPrefs under fixed keys. Only the
 * single-player count has a free limit here; the multiplayer count is recorded but never checked.
 */
using UnityEngine;

namespace Ru.Mirefen.AirhockeyVR.IAP
{
    /// <summary>
    /// Counts the games played without a purchase, kept in PlayerPrefs.
    /// </summary>
    public class FreeGameInfo
    {
        public const int FreeSinglePlayerGames = 3;

        const string SinglePlayerGamesKey = "single_player_games_count_key";
        const string MultiPlayerGamesKey = "multiplayer_games_count_key";

        public static int SinglePlayerGamesCount
        {
            // Reads 0 until a count has been stored.
            get { return PlayerPrefs.GetInt(SinglePlayerGamesKey, 0); }
        }

        public static int MultiPlayerGamesCount
        {
            get { return PlayerPrefs.GetInt(MultiPlayerGamesKey, 0); }
        }

        public static bool IsSinglePlayerGamesAvailable()
        {
            // With the limit at 3, a count of 2 still allows a game and a count of 3 does not.
            return SinglePlayerGamesCount < FreeSinglePlayerGames;
        }

        public static void IncrementSinglePlayerGamesCount()
        {
            // Reads the stored count and writes it back one higher.
            PlayerPrefs.SetInt(SinglePlayerGamesKey, SinglePlayerGamesCount + 1);
        }

        public static void IncrementMultiplayerGamesCount()
        {
            PlayerPrefs.SetInt(MultiPlayerGamesKey, MultiPlayerGamesCount + 1);
        }
    }
}
