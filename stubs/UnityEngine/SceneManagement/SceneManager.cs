// Stands in for the Unity engine: scenes. Scene files are not written; the host builds a scene's objects on sceneLoaded.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single,
	}

	public struct Scene
	{
		public string name { get; internal set; }
	}

	/// <summary>
	/// LoadScene takes effect at the end of the frame: a Single load destroys the objects not
	/// kept by DontDestroyOnLoad, then sceneLoaded is raised so that the host builds the scene.
	/// </summary>
	public static class SceneManager
	{
		static Scene? s_pending;
		static LoadSceneMode s_pendingMode;

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		public static void LoadScene(string sceneName)
		{
			LoadScene(sceneName, LoadSceneMode.Single);
		}

		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			s_pending = new Scene { name = sceneName };
			s_pendingMode = mode;
		}

		internal static void EndFrame()
		{
			if (s_pending == null)
				return;
			Scene scene = s_pending.Value;
			LoadSceneMode mode = s_pendingMode;
			s_pending = null;
			if (mode == LoadSceneMode.Single)
				EngineLoop.UnloadScene();
			sceneLoaded?.Invoke(scene, mode);
		}

		internal static void Reset()
		{
			s_pending = null;
		}
	}
}
