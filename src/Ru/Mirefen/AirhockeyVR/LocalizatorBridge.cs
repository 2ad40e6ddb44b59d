/*
 * Keeps a localizator's language in step with the settings by copying the current language on
 * Start and then applying each change event until destroyed.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Ru.Mirefen.AirhockeyVR {
    public class LocalizatorBridge : MonoBehaviour {
        public AdvancedUI.Localization.Localizator Localizator;

        private void Start() {
            Settings.OnLanguageChange.AddListener(OnLanguageChange);
            Localizator.Language = Settings.CurrentLanguage;
        }

        private void OnDestroy() {
            Settings.OnLanguageChange.RemoveListener(OnLanguageChange);
        }

        private void OnLanguageChange(string language) {
            Localizator.Language = language;
        }
    }
}
