// Stand-in for UnityEngine's audio: nothing is heard; sources keep their clip, volume, mute, loop and playing state.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length = 1f;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool mute;
		public bool loop;
		public float pitch = 1f;
		public bool playOnAwake;
		public float time;
		bool playing;
		float startedAt;
		public bool isPlaying { get { return playing && (loop || clip == null || Time.realtimeSinceStartup - startedAt < clip.length); } }
		public void Play() { playing = clip != null; startedAt = Time.realtimeSinceStartup; }
		public void Stop() { playing = false; }
		public void Pause() { playing = false; }
		/// <summary>
		/// PlayOneShot does nothing in this stub, unlike Unity, which plays the clip once.
		/// </summary>
		public void PlayOneShot(AudioClip c) { }
		public void PlayOneShot(AudioClip c, float volumeScale) { }
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
		public static bool pause;
	}
}
