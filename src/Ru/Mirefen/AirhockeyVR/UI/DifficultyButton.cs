/*
 * Top-level menu button for the bot difficulty. Its Image shows the sprite for
 * Settings.CurrentBotLevel and refreshes on each level change. It is usable only while the game
 * type is SinglePlayer. Listeners are added in Awake and removed in OnDestroy, and a click closes
 * the drop list if it is open.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ru.Mirefen.AirhockeyVR.UI
{

    public class DifficultyButton : MonoBehaviour {

        public AnimatedVerticalLayout DropList;

        private DifficultyIconsMap iconsMap;
        private CanvasGroup canvasGroup;
        private MenuButton menuButton;


        public void OnClick()
        {
            if (!DropList.IsClosed)
                DropList.Close();
        }

        private void Awake()
        {
            iconsMap = GetComponent<DifficultyIconsMap>();
            canvasGroup = GetComponent<CanvasGroup>();
            menuButton = GetComponent<MenuButton>();
            // Uses the iconsMap fetched just above, so it has to come after that line.
            SetCurrentIcon();
            Settings.OnCurrentLevelBotChange.AddListener(OnBotLevelChange);
            Settings.OnGameTypeChange.AddListener(OnGameTypeChange);
            // Applies the current game type at once instead of waiting for the first change event.
            OnGameTypeChange();
        }

        private void OnDestroy()
        {
            Settings.OnCurrentLevelBotChange.RemoveListener(OnBotLevelChange);
            Settings.OnGameTypeChange.RemoveListener(OnGameTypeChange);
        }

        private void SetCurrentIcon()
        {
            GetComponent<Image>().sprite = iconsMap.GetIconForLevel(Settings.CurrentBotLevel);
        }

        private void OnBotLevelChange()
        {
            SetCurrentIcon();
        }

        private void SetEnable(bool enable)
        {
            canvasGroup.interactable = enable;
            // When disabled the button shows at 0.3 alpha and takes no input. MenuButton also
            // ignores pointer enter and exit, so the difficulty drop list cannot open.
            canvasGroup.alpha = enable ? 1.0f : 0.3f;
            menuButton.IsDisabled = !enable;
        }

        private void OnGameTypeChange()
        {
            SetEnable(Settings.CurrentGameType == Settings.GameType.SinglePlayer);
        }

    }
}
