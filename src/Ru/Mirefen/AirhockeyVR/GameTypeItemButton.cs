/*
 * List item button bound to the game type. It reports Settings.CurrentGameType as its metadata
 * and, on click, writes the clicked variant's metadata back into that setting.
 */
using UnityEngine;

namespace Ru.Mirefen.AirhockeyVR {

    public class GameTypeItemButton : Ru.Mirefen.AirhockeyVR.UI.MultiVariativeListItemButton
    {

        public Ru.Mirefen.AirhockeyVR.UI.CanvasGroupDisabler Disabler;


        protected override string GetMetaData()
        {
            return Settings.CurrentGameType.ToString();
        }

        protected override void OnClick()
        {
            base.OnClick();
            // The variant's MetaData has to hold a GameType name in the same form that GetMetaData
            // produces with ToString, or ParseEnum is given a string it cannot match.
            Settings.CurrentGameType = Tools.ParseEnum<Settings.GameType>(variationsContainer.CurrentVariant.MetaData);
        }

        protected override void Start()
        {
            base.Start();
        }
    }
}
