/*
 * List item button for the multiplayer mode. It reads and writes Settings.CurrentMultiPlayerType
 * through its variants' metadata. Its CanvasGroupDisabler enables it only while the game type is
 * MultiPlayer, checked at Start, on each enable and on every game-type change until destroyed.
 */
using UnityEngine;

namespace Ru.Mirefen.AirhockeyVR
{
    public class MultiPlayerTypeItemButton : Ru.Mirefen.AirhockeyVR.UI.MultiVariativeListItemButton {

        public Ru.Mirefen.AirhockeyVR.UI.CanvasGroupDisabler Disabler;


        protected override string GetMetaData()
        {
            return Settings.CurrentMultiPlayerType.ToString();
        }

        protected override void OnClick()
        {
            base.OnClick();
            // The clicked variant's MetaData is parsed as a MultiPlayerType name, the same form
            // that GetMetaData returns.
            Settings.CurrentMultiPlayerType = Tools.ParseEnum<Settings.MultiPlayerType>(variationsContainer.CurrentVariant.MetaData);
        }

        private void Start()
        {
            Settings.OnGameTypeChange.AddListener(CheckGameType);
            CheckGameType();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Settings.OnGameTypeChange.RemoveListener(CheckGameType);
        }

        private void OnEnable()
        {
            // OnEnable runs before Start on first activation, so the disabler state is correct
            // from the moment the object is shown.
            CheckGameType();
        }

        private void CheckGameType()
        {
            Disabler.IsEnabled = Settings.CurrentGameType == Settings.GameType.MultiPlayer;
        }
    }

}
