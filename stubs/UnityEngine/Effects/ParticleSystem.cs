// Stand-in for UnityEngine.ParticleSystem (Unity engine, not available here): no particles are made; it keeps its
// playing state and how long it has played, so that a system that does not loop is no longer alive once its
// duration and its particles' lifetime have passed. It plays from its creation (play on awake), as by default.
namespace UnityEngine {
	public sealed class ParticleSystem : Component {
		public int maxParticles = 1000;
		public float duration = 5f;
		public bool loop = true;
		public float startLifetime = 5f;
		bool playing = true, stopped;
		float playedBefore, playStart = Time.time;

		public float time { get { return playedBefore + (playing ? Time.time - playStart : 0f); } }

		public void Play() {
			if (playing) return;
			if (stopped) playedBefore = 0f;
			playing = true; stopped = false; playStart = Time.time;
		}
		public void Pause() {
			if (!playing) return;
			playedBefore = time; playing = false;
		}
		public bool IsAlive() { return !stopped && (loop || time < duration + startLifetime); }
	}
}
