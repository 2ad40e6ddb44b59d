using UnityEngine;

namespace Ru.Mirefen.AirhockeyVR.SongPlayer
{
    /// <summary>
    /// Holds the scene's song and plays it while the music setting is on.
    /// </summary>
    public class MusicPlayer : MonoBehaviour
    {
        public Song Song;

        void Start()
        {
            Settings.OnMusicMuteChange.AddListener(OnMusicMuteChange);
            OnMusicMuteChange();
        }

        void OnDestroy()
        {
            Settings.OnMusicMuteChange.RemoveListener(OnMusicMuteChange);
        }

        void OnMusicMuteChange()
        {
            if (Settings.MusicOn)
                Song.Play();
            else
                Song.Stop();
        }
    }
}
