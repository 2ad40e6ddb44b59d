/*
 * One entry in the game-settings drop list, standing for a game type and, for multiplayer, a
 * multiplayer type. Clicking writes these to Settings. The entry marks itself selected whenever
 * the settings match it: single-player entries match on game type alone, while multiplayer entries
 * need both values equal. The check runs at Start and on either setting's change event.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ru.Mirefen.AirhockeyVR.UI
{

    public class GameTypeListButton : MonoBehaviour {

        public Settings.GameType TargetGameType;
        public Settings.MultiPlayerType TargetMultiPlayerGameType;

        private ListItemButton listItemButton;

        private void Awake()
        {
            listItemButton = GetComponent<ListItemButton>();
            GetComponent<Button>().onClick.AddListener(OnClick);
            Settings.OnGameTypeChange.AddListener(OnGameTypeChange);
            Settings.OnMultiPlayerTypeChange.AddListener(OnGameTypeChange);
        }

        private void OnDestroy()
        {
            Settings.OnGameTypeChange.RemoveListener(OnGameTypeChange);
            Settings.OnMultiPlayerTypeChange.RemoveListener(OnGameTypeChange);
        }

        private void OnGameTypeChange()
        {
            CheckIfButtonTypeAsSameType();
        }

        private void Start()
        {
            // Runs after every Awake, so the ListItemButton is ready to be recoloured.
            CheckIfButtonTypeAsSameType();
        }

        private void CheckIfButtonTypeAsSameType()
        {
            // Example: with MultiPlayer and type B current, a MultiPlayer/B entry is selected,
            // while a MultiPlayer/A entry and a SinglePlayer entry are reset.
            if (Settings.CurrentGameType == TargetGameType)
            {
                if (Settings.CurrentGameType == Settings.GameType.SinglePlayer)
                {
                    listItemButton.SetAsSelect();
                }
                else
                {
                    if (Settings.CurrentMultiPlayerType == TargetMultiPlayerGameType)
                        listItemButton.SetAsSelect();
                    else
                        listItemButton.ResetSelect();
                }
            }
            else
            {
                listItemButton.ResetSelect();
            }
        }


        private void OnClick()
        {
            Settings.CurrentGameType = TargetGameType;
            // The multiplayer type is written only for multiplayer entries, so picking
            // single-player keeps the last multiplayer choice.
            if (Settings.CurrentGameType == Settings.GameType.MultiPlayer)
                Settings.CurrentMultiPlayerType = TargetMultiPlayerGameType;
        }
    }

}
