// The Tests scene's inspector fields for the builders' tests: the two heat-map gradients of HeatTextureTests
// (their keys at the values the test samples, with the colours it expects there).
using UnityEngine;

namespace Fixtures {
	static class Builders {
		public static void Configure(GameObject tests) {
			var heat = tests.GetComponent<HeatTextureTests>();
			if (heat == null) return;
			heat.gradient1 = Gradient(new GradientColorKey(new Color(0.725f, 0.459f, 0.302f), 0.2f), new GradientColorKey(new Color(0.624f, 0.902f, 0.518f), 0.6f));
			heat.gradient2 = Gradient(new GradientColorKey(new Color(0.275f, 0.424f, 0.792f), 0.1f), new GradientColorKey(new Color(0.431f, 0.455f, 0.808f), 0.2f),
				new GradientColorKey(new Color(0.686f, 0.643f, 0.808f), 0.6f));
		}

		static Gradient Gradient(params GradientColorKey[] colorKeys) {
			var gradient = new Gradient();
			gradient.SetKeys(colorKeys, new[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) });
			return gradient;
		}
	}
}
