// Stand-in for UnityEngine.SceneManagement (the project only imports the namespace; there is one scene).
namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(int sceneBuildIndex) { Debug.Log("[LoadScene] " + sceneBuildIndex); }
	}
}
