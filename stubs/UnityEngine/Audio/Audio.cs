// Stands in for the Unity engine: AudioClip, AudioSource, and UnityEngine.Audio's
// AudioMixerSnapshot and AudioMixerGroup. No sound is played: a source keeps its settings and
// whether it is playing, as set by Play, Pause, UnPause and Stop.
using UnityEngine.Audio;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		AudioClip() { }

		int samples;
		int frequency;

		// In seconds.
		public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip.samples = lengthSamples;
			clip.frequency = frequency;
			return clip;
		}
	}

	public sealed class AudioSource : Behaviour
	{
		bool m_Paused;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public AudioMixerGroup outputAudioMixerGroup { get; set; }
		public bool isPlaying { get; private set; }

		// Plays the clip from its start; with no clip nothing plays.
		public void Play()
		{
			m_Paused = false;
			isPlaying = clip != null && isActiveAndEnabled;
		}

		public void Stop()
		{
			m_Paused = false;
			isPlaying = false;
		}

		public void Pause()
		{
			if (isPlaying)
				m_Paused = true;
			isPlaying = false;
		}

		public void UnPause()
		{
			if (m_Paused)
				isPlaying = true;
			m_Paused = false;
		}

		// Plays the clip over whatever is playing, without changing the source's state.
		public void PlayOneShot(AudioClip clip) { }
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixerSnapshot : Object
	{
		AudioMixerSnapshot() { }

		// Would blend the mixer to this snapshot over the time given; no sound is mixed here.
		public void TransitionTo(float timeToReach) { }
	}

	public class AudioMixerGroup : Object
	{
		AudioMixerGroup() { }
	}
}
