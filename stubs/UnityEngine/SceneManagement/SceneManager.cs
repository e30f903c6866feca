// Stands in for UnityEngine.SceneManagement: the scenes are those the host registered with
// Engine.RegisterScene, in build order; a load is carried out by Engine at the end of the frame.
namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public int buildIndex { get; internal set; }
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		public static void LoadScene(string sceneName)
		{
			int index = Engine.SceneIndex(sceneName);
			if (index < 0)
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded: it is not registered");
			else
				Engine.RequestLoad(index);
		}

		public static void LoadScene(int sceneBuildIndex)
		{
			Engine.RequestLoad(sceneBuildIndex);
		}

		public static Scene GetActiveScene()
		{
			return new Scene { buildIndex = Engine.activeScene, name = Engine.SceneName(Engine.activeScene) };
		}
	}
}
