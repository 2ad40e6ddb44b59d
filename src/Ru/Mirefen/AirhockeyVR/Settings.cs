/*
 * Static, PlayerPrefs-backed store for game options, with a UnityEvent per option. Each getter
 * reads its key with a default, and each setter writes the key and invokes the matching event. The
 * enum-valued options write and notify only when the value actually changes, whereas sound, music
 * and language always write and notify.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace Ru.Mirefen.AirhockeyVR
{
    public class Settings
    {
        /// <summary>
        /// These are PlayerPrefs keys; renaming one leaves existing saved values unread, and the
        /// getter falls back to its default.
        /// </summary>
        const string GameTypeKey = "game_type_key";
        const string MultiPlayerTypeKey = "multiplayer_type_key";
        const string SoundOnKey = "sound_on_key";
        const string MusicOnKey = "music_on_key";
        const string LanguagesKey = "languages_key";
        const string CurrentLanguageKey = "current_language_key";
        const string LanguageList = "english; russian";
        const string BotLevelKey = "bot_level_key";
        const string EffectLevelKey = "effect_level_key";

        /// <summary>
        /// These static events outlive any scene, so listeners should remove themselves when
        /// destroyed, as ShootingStars does.
        /// </summary>
        public static UnityEvent OnGameTypeChange = new UnityEvent();
        public static UnityEvent OnMultiPlayerTypeChange = new UnityEvent();
        public static UnityEvent OnCurrentLevelBotChange = new UnityEvent();
        public static LanguageChangeEvent OnLanguageChange = new LanguageChangeEvent();
        public static UnityEvent OnSoundMuteChange = new UnityEvent();
        public static UnityEvent OnMusicMuteChange = new UnityEvent();
        public static UnityEvent OnEffectLevelChange = new UnityEvent();

        /// <summary>
        /// Carries the newly set language string to listeners.
        /// </summary>
        public class LanguageChangeEvent : UnityEvent<string>
        {
        }

        public enum EffectLevel
        {
            Low = 0,
            High = 1
        }

        public enum GameType
        {
            SinglePlayer = 0,
            MultiPlayer
        }

        public enum MultiPlayerType
        {
            LAN = 0,
            WAN
        }

        public static EffectLevel CurrentEffectLevel
        {
            get
            {
                // Defaults to High when nothing is stored. Stored integers are cast without a
                // range check, so a stored 5 reads as (EffectLevel)5.
                return (EffectLevel)PlayerPrefs.GetInt(EffectLevelKey, (int)EffectLevel.High);
            }
            set
            {
                // Reading the current value first means that setting the same level neither writes
                // nor fires OnEffectLevelChange.
                if (Settings.CurrentEffectLevel != value)
                {
                    PlayerPrefs.SetInt(Settings.EffectLevelKey, (int)value);
                    Settings.OnEffectLevelChange.Invoke();
                }
            }
        }

        public static GameType CurrentGameType
        {
            get
            {
                return (GameType)PlayerPrefs.GetInt(Settings.GameTypeKey, (int)GameType.SinglePlayer);
            }
            set
            {
                if (Settings.CurrentGameType != value)
                {
                    PlayerPrefs.SetInt(Settings.GameTypeKey, (int)value);
                    Settings.OnGameTypeChange.Invoke();
                }
            }
        }

        public static MultiPlayerType CurrentMultiPlayerType
        {
            get
            {
                return (MultiPlayerType)PlayerPrefs.GetInt(Settings.MultiPlayerTypeKey, (int)MultiPlayerType.LAN);
            }
            set
            {
                if (Settings.CurrentMultiPlayerType != value)
                {
                    PlayerPrefs.SetInt(Settings.MultiPlayerTypeKey, (int)value);
                    Settings.OnMultiPlayerTypeChange.Invoke();
                }
            }
        }

        public static BotLevelController.Level CurrentBotLevel
        {
            get
            {
                // Defaults to the Level whose value is 0.
                return (BotLevelController.Level)PlayerPrefs.GetInt(Settings.BotLevelKey, 0);
            }
            set
            {
                if (Settings.CurrentBotLevel != value)
                {
                    PlayerPrefs.SetInt(Settings.BotLevelKey, (int)value);
                    Settings.OnCurrentLevelBotChange.Invoke();
                }
            }
        }

        public static bool SoundOn
        {
            get
            {
                // Booleans are stored as 1 or 0 through Convert.ToInt16. Any nonzero stored
                // integer reads as true, and the default is 1 (on).
                return Convert.ToBoolean(PlayerPrefs.GetInt(Settings.SoundOnKey, Convert.ToInt16(true)));
            }
            set
            {
                // There is no equality check, so assigning the current value still writes and
                // fires OnSoundMuteChange.
                PlayerPrefs.SetInt(Settings.SoundOnKey, Convert.ToInt16(value));
                Settings.OnSoundMuteChange.Invoke();
            }
        }

        public static bool MusicOn
        {
            get
            {
                return Convert.ToBoolean(PlayerPrefs.GetInt(Settings.MusicOnKey, Convert.ToInt16(true)));
            }
            set
            {
                // Like SoundOn, this always writes and fires, even when the value is unchanged.
                PlayerPrefs.SetInt(Settings.MusicOnKey, Convert.ToInt16(value));
                Settings.OnMusicMuteChange.Invoke();
            }
        }

        public static string CurrentLanguage
        {
            get
            {
                // Defaults to 'english'; any string is accepted and stored as given.
                return PlayerPrefs.GetString(Settings.CurrentLanguageKey, "english");
            }
            set
            {
                // Fires OnLanguageChange with the new value on every assignment, changed or not.
                PlayerPrefs.SetString(Settings.CurrentLanguageKey, value);
                Settings.OnLanguageChange.Invoke(value);
            }
        }
    }
}
