/*
 * Top-level game-settings button whose Image shows the icon for the current game type and
 * multiplayer type. The icon refreshes whenever either setting changes, and a click closes the
 * drop list if it is open.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ru.Mirefen.AirhockeyVR.UI
{

    public class GameSettingsButton : MonoBehaviour {

        public AnimatedVerticalLayout DropList;

        private GameTypeIconMap iconsMap;

        public void OnClick()
        {
            if (!DropList.IsClosed)
                DropList.Close();
        }

        private void Awake()
        {
            iconsMap = GetComponent<GameTypeIconMap>();

            Settings.OnGameTypeChange.AddListener(SetCurrentIcon);
            Settings.OnMultiPlayerTypeChange.AddListener(SetCurrentIcon);
            // Sets the initial icon; the two listeners stay until OnDestroy.
            SetCurrentIcon();
        }

        private void OnDestroy()
        {
            Settings.OnGameTypeChange.RemoveListener(SetCurrentIcon);
            Settings.OnMultiPlayerTypeChange.RemoveListener(SetCurrentIcon);
        }

        private void SetCurrentIcon()
        {
           // GetIcon ignores the multiplayer type for single-player.
           GetComponent<Image>().sprite = iconsMap.GetIcon(Settings.CurrentGameType, Settings.CurrentMultiPlayerType);
        }
    }
}
