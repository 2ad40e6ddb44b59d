/*
 * Plays one audio clip LoopCount times and warns shortly before the final pass ends. Update counts
 * loops by spotting AudioSource.time jumping backwards and turns looping off on the last pass. It
 * then fires OnBeforeFinish with the seconds left once the clip is within WarningThreshold of its
 * end.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace Ru.Mirefen.AirhockeyVR.SongPlayer
{
    public class SongPart : MonoBehaviour
    {
        [Serializable]
        public class SongPartEvent : UnityEvent<float>
        {
        }

        const float WarningThreshold = 0.3F;

        public int LoopCount;
        public AudioSource PlayingSource;
        public SongPartEvent OnBeforeFinish;

        int currentLoop = 0;

        float lastPlayingTime = 0;
        float lastEventTime = 0;

        public void Play(float delay = 0)
        {
            currentLoop = 0;
            // Resetting to 0 keeps the first frame from looking like a wrap-around.
            lastPlayingTime = 0;
            // LoopCount 0 or 1 plays once; otherwise it loops until Update turns looping off.
            PlayingSource.loop = LoopCount > 1;
            PlayingSource.PlayDelayed(delay);
        }

        public void Stop()
        {
            PlayingSource.Stop();
        }

        void Update()
        {
            if (PlayingSource.isPlaying)
            {
                float playingTime = PlayingSource.time;
                if (lastPlayingTime > playingTime)
                {
                    currentLoop++;
                    // For example, with LoopCount 3 the first wrap makes currentLoop 1, and the
                    // second makes it 2 and turns looping off, so the clip plays three times in
                    // all.
                    if (currentLoop == (LoopCount - 1))
                    {
                        PlayingSource.loop = false;
                    }
                }
                lastPlayingTime = playingTime;

                if (!PlayingSource.loop)
                {
                    float clipLength = PlayingSource.clip.length;
                    // Events are spaced at least 0.45 s apart, longer than the 0.3 s window, so it
                    // fires once per ending. With clip length 10 and time 9.8, from is 0.2.
                    if (playingTime + WarningThreshold > PlayingSource.clip.length && lastEventTime + (WarningThreshold * 1.5F) < Time.time)
                    {                        
                        float from = clipLength - playingTime;
                        OnBeforeFinish.Invoke(from);
                        lastEventTime = Time.time;
                    }
                }
            }
        }
    }
}
