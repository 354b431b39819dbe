// Stand-in for UnityEngine.AudioSource and AudioListener (Unity engine, not available here): nothing is heard.
// A source plays its clip from Play() for the clip's length (for ever when looping), as isPlaying tells;
// volume is kept between 0 and 1.
namespace UnityEngine {
	public sealed partial class AudioSource : Behaviour {
		float volumeValue = 1f, startedAt;
		bool played;
		public AudioClip clip;
		public bool loop;
		public Audio.AudioMixerGroup outputAudioMixerGroup;

		public float volume { get { return volumeValue; } set { volumeValue = Mathf.Clamp01(value); } }
		public bool isPlaying { get { return played && clip != null && (loop || Time.time < startedAt + clip.length); } }
		public void Play() { played = true; startedAt = Time.time; }
	}

	public sealed class AudioListener : Behaviour { }
}
