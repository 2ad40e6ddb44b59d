// Stand-in for UnityEngine's AudioClip and AudioSource (engine stand-in written for this project, not
// Unity's code). No sound is made: a source plays its clip by the frame clock.
namespace UnityEngine {
	public class AudioClip : Object {
		int m_Samples;
		int m_Frequency;

		AudioClip() {
		}

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) {
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip.m_Samples = lengthSamples;
			clip.m_Frequency = frequency;
			return clip;
		}

		public float length { get { return m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f; } }
	}

	public class AudioSource : Behaviour {
		[SerializeField] AudioClip m_Clip;
		[SerializeField] bool m_Loop;
		bool m_Playing;
		float m_Time;
		float m_Delay;
		int m_StartFrame = -1;

		public AudioClip clip {
			get { return m_Clip; }
			set { m_Clip = value; }
		}

		public bool loop {
			get { return m_Loop; }
			set { m_Loop = value; }
		}

		// A source waiting out PlayDelayed already counts as playing.
		public bool isPlaying { get { return m_Playing; } }

		public float time {
			get { return m_Time; }
		}

		public void PlayDelayed(float delay) {
			if (m_Clip == null) return;
			if (!enabled || !gameObject.activeInHierarchy) {
				Debug.LogWarning("Can not play a disabled audio source");
				return;
			}
			if (m_Playing) m_Time = 0f;
			m_Playing = true;
			m_Delay = Mathf.Max(0f, delay);
			m_StartFrame = Time.frameCount;
		}

		public void Stop() {
			m_Playing = false;
			m_Delay = 0f;
			m_Time = 0f;
		}

		// Playback starts counting from the frame after Play, as the audio clock would.
		void Update() {
			if (!m_Playing || Time.frameCount == m_StartFrame) return;
			float step = Time.deltaTime;
			if (m_Delay > 0f) {
				if (step <= m_Delay) {
					m_Delay -= step;
					return;
				}
				step -= m_Delay;
				m_Delay = 0f;
			}
			float length = m_Clip != null ? m_Clip.length : 0f;
			if (length <= 0f) {
				Stop();
				return;
			}
			m_Time += step;
			if (m_Time < length) return;
			if (m_Loop) m_Time %= length;
			else Stop();
		}

		void OnDisable() {
			Stop();
		}
	}
}
