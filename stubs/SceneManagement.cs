// Stand-in for the game engine's scene loading (UnityEngine.SceneManagement): a scene is code that
// the host registers under its name; loading it on the next frame destroys every scene object and
// builds it afresh.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name;
	}

	public static class SceneManager
	{
		/// <summary>The scenes the host registers, each the code that builds it.</summary>
		public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action> ();

		public static void LoadScene (string sceneName) => Host.pendingScene = sceneName;

		public static Scene GetActiveScene () => new Scene { name = Host.activeScene };
	}
}
