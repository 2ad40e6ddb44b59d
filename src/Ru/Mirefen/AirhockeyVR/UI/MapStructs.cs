/*
 * Two inspector-filled lookup tables that map settings to sprites: DifficultyIconsMap by bot
 * level, and GameTypeIconMap by game type plus multiplayer type. Both scan their list with
 * List.Find and return the sprite of the first matching entry.
 */
using UnityEngine;
using System.Collections.Generic;
using Ru.Mirefen.AirhockeyVR;


namespace Ru.Mirefen.AirhockeyVR.UI
{
    public class DifficultyIconsMap : MonoBehaviour {

        [System.Serializable]
        public class MapData
        {
            public BotLevelController.Level Level;
            public Sprite Sprite;
        }

        public List<MapData> Data;

        public Sprite GetIconForLevel(BotLevelController.Level level)
        {
            // List.Find returns null when no entry matches, so a level missing from Data throws on
            // .Sprite.
            return Data.Find(x => x.Level == level).Sprite;
        }
    }

    public class GameTypeIconMap : MonoBehaviour
    {
        [System.Serializable]
        public class MapData
        {
            public Settings.GameType TargetGameType;
            public Settings.MultiPlayerType TargetMultiplayerType;
            public Sprite Sprite;
        }

        public List<MapData> Data;

        public Sprite GetIcon(Settings.GameType gameType, Settings.MultiPlayerType multiplayerType)
        {
            if (gameType == Settings.GameType.SinglePlayer)
            {
                // For single-player, the first single-player entry wins whatever its
                // TargetMultiplayerType.
                return Data.Find(x => x.TargetGameType == gameType).Sprite;
            }
            return  Data.Find(x => x.TargetGameType == gameType && x.TargetMultiplayerType == multiplayerType).Sprite;
        }
    }
}
