/*
 * Holds the four menu dialogs and shows each one on request. The Is methods compare by reference,
 * so a handler that receives the dialog that answered can tell which one it was.
 */
using UnityEngine;

namespace Ru.Mirefen.AirhockeyVR
{
    public class MenuDialogController : MonoBehaviour
    {
        /// <summary>
        /// Assigned in the scene; each Show and Is method uses exactly one of these fields.
        /// </summary>
        public MenuDialog OculusHomeDialog;
        public MenuDialog GamePausedDialog;
        public MenuDialog NewGameOfferingDialog;
        public MenuDialog BuyAppOfferingDialog;

        public void ShowOculusHomeDialog()
        {
            OculusHomeDialog.Show();
        }

        public void ShowGamePausedDialog()
        {
            GamePausedDialog.Show();
        }

        public void ShowNewGameOfferingDialog()
        {
            NewGameOfferingDialog.Show();
        }

        public void ShowBuyAppOfferingDialog()
        {
            BuyAppOfferingDialog.Show();
        }

        public bool IsOculusHomeDialog(MenuDialog dialog)
        {
            // The comparison is Unity's object equality, so a destroyed dialog compares equal to
            // null.
            return dialog == OculusHomeDialog;
        }

        public bool IsGamePausedDialog(MenuDialog dialog)
        {
            return dialog == GamePausedDialog;
        }

        public bool IsNewGameOfferingDialog(MenuDialog dialog)
        {
            return dialog == NewGameOfferingDialog;
        }

        public bool IsBuyAppOfferingDialog(MenuDialog dialog)
        {
            return dialog == BuyAppOfferingDialog;
        }
    }
}
