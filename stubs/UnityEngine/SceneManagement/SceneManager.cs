// Stand-in for UnityEngine.SceneManagement (Unity engine, not available here): the game only names the namespace
// (AbstractEditorController's using); scenes are loaded through Application.LoadLevel.
namespace UnityEngine.SceneManagement {
	public static class SceneManager { }
}
