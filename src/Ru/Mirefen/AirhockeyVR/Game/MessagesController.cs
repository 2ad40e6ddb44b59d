/*
 * Exposes one LocalizedText through the last awakened instance. Visibility toggles the text's
 * object, and LocalizedKey reads Message.Key and sets the key through Message.Init.
 */
using AdvancedUI.Localization;
using UnityEngine;

namespace Ru.Mirefen.AirhockeyVR.Game
{
    /// <summary>
    /// Shows one localized message at a time.
    /// </summary>
    public class MessagesController : MonoBehaviour
    {
        public static MessagesController Instance { get; private set; }

        public LocalizedText Message;

        public bool Visibility
        {
            // Reports activeSelf, so it stays true even while a parent object is inactive.
            get { return Message.gameObject.activeSelf; }
            set { Message.gameObject.SetActive(value); }
        }

        public string LocalizedKey
        {
            get { return Message.Key; }
            set { Message.Init(value); }
        }

        private void Awake()
        {
            Instance = this;
        }
    }
}
