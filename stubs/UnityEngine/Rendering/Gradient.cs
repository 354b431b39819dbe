// Stand-in for UnityEngine.Gradient (Unity engine, not available here): colour and alpha keys (kept sorted by time)
// evaluated as Unity does in its Blend mode: linear between neighbouring keys, held before the first and after the last.
using System;
using System.Linq;

namespace UnityEngine {
	[Serializable]
	public struct GradientColorKey {
		public Color color;
		public float time;
		public GradientColorKey(Color col, float time) { color = col; this.time = time; }
	}

	[Serializable]
	public struct GradientAlphaKey {
		public float alpha;
		public float time;
		public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
	}

	[Serializable]
	public class Gradient {
		GradientColorKey[] colors = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
		GradientAlphaKey[] alphas = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

		public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys) {
			colors = colorKeys.OrderBy(k => k.time).ToArray();
			alphas = alphaKeys.OrderBy(k => k.time).ToArray();
		}

		public Color Evaluate(float time) {
			Color c = colors.Length == 0 ? Color.white : Interpolate(colors.Length, i => colors[i].time, i => colors[i].color, time);
			c.a = alphas.Length == 0 ? 1f : Interpolate(alphas.Length, i => alphas[i].time, i => new Color(0, 0, 0, alphas[i].alpha), time).a;
			return c;
		}

		Color Interpolate(int count, Func<int, float> timeOf, Func<int, Color> valueOf, float t) {
			if (t <= timeOf(0)) return valueOf(0);
			for (int i = 1; i < count; i++) {
				if (t > timeOf(i)) continue;
				float span = timeOf(i) - timeOf(i - 1);
				return Color.LerpUnclamped(valueOf(i - 1), valueOf(i), span <= 0f ? 1f : (t - timeOf(i - 1)) / span);
			}
			return valueOf(count - 1);
		}
	}
}
