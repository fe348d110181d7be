// Stands in for the Unity engine: SceneManager. Scenes are not written, so loading one only ends the
// objects not kept by DontDestroyOnLoad and records the scene's name.
namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		readonly string sceneName;

		internal Scene(string name) { sceneName = name; }

		public string name { get { return sceneName ?? ""; } }
	}

	public static class SceneManager
	{
		static Scene active = new Scene("");

		public static Scene GetActiveScene() { return active; }

		/// <summary>Loads the scene at the end of this frame.</summary>
		public static void LoadScene(string sceneName) { EngineLoop.RequestSceneLoad(sceneName); }

		internal static void SetActiveScene(string name) { active = new Scene(name); }
	}
}
