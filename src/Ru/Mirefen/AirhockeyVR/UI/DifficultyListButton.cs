/*
 * One entry in the difficulty drop list. Clicking it writes its Level to Settings.CurrentBotLevel,
 * and it marks its ListItemButton selected whenever that setting equals its own Level. Every entry
 * listens for level changes, so one click selects the clicked entry and clears all the others.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ru.Mirefen.AirhockeyVR.UI
{

    public class DifficultyListButton : MonoBehaviour {

        public BotLevelController.Level Level;

        private ListItemButton listItemButton;

        private void Awake()
        {
            listItemButton = GetComponent<ListItemButton>();
            GetComponent<Button>().onClick.AddListener(OnClick);
            Settings.OnCurrentLevelBotChange.AddListener(OnLevelChange);
        }

        private void OnDestroy()
        {
            Settings.OnCurrentLevelBotChange.RemoveListener(OnLevelChange);
        }

        private void Start()
        {
            // Done in Start, after every Awake, so ListItemButton has already found its text and
            // icon before they are recoloured.
            CheckIfButtonLevelSameAsLevelKeeperLevel();
        }

        private void OnLevelChange()
        {
            CheckIfButtonLevelSameAsLevelKeeperLevel();
        }

        private void CheckIfButtonLevelSameAsLevelKeeperLevel()
        {
            if (Settings.CurrentBotLevel == Level)
                listItemButton.SetAsSelect();
            else
                listItemButton.ResetSelect();
        }

        private void OnClick()
        {
            Settings.CurrentBotLevel = Level;
        }
    }

}
