// Engine stand-in (UnityEngine): AudioSource and AudioClip, state only (nothing is heard), written from this game's calls.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; set; } = 1f;
	}

	// isPlaying is true from Play (or enabling with playOnAwake and a clip) until Stop, Pause or disabling.
	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool isPlaying { get; private set; }
		// For the host: the clip last passed to PlayOneShot.
		public AudioClip lastOneShot;

		void OnEnable() { if (playOnAwake && clip) Play(); }
		void OnDisable() { isPlaying = false; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { lastOneShot = clip; }
	}
}
