/*
 * Plays a sequence of SongPart components back to back. Play hooks every part's near-end event and
 * starts the current part. When a part signals, the next one starts with the remaining time as its
 * delay, so it begins as the previous clip ends. After the last part nothing follows.
 */
using UnityEngine;

namespace Ru.Mirefen.AirhockeyVR.SongPlayer
{
    [System.Serializable]
    public class Song
    {
        public SongPart[] Parts;

        int currentPart = 0;

        public void Play()
        {
            Init();
            Parts[currentPart].Play();
        }

        public void Stop()
        {
            Flush();
            // Stops the current part and goes back to the first for the next play.
            Parts[currentPart].Stop();
            currentPart = 0;
        }

        void Init()
        {
            foreach (var part in Parts)
            {
                // Removing before adding keeps a repeated Play from registering the handler twice.
                part.OnBeforeFinish.RemoveListener(OnBeforeFinish);
                part.OnBeforeFinish.AddListener(OnBeforeFinish);
            }
        }

        void Flush()
        {
            foreach (var part in Parts)
            {
                part.OnBeforeFinish.RemoveListener(OnBeforeFinish);
            }
        }

        void OnBeforeFinish(float from)
        {
            Debug.Log("OnBeforeFinish " + from + " " + Time.time);
            if (currentPart + 1 < Parts.Length)
            {
                currentPart++;
                // from is the time left in the finishing clip, so the next part starts about when
                // that clip ends.
                Parts[currentPart].Play(from);
            }
        }
    }
}
