// Stand-in for UnityEngine.RenderSettings (Unity engine, not available here): the scene's skybox material, kept only.
namespace UnityEngine {
	public static class RenderSettings {
		public static Material skybox;
	}
}
