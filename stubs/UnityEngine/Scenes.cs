// Stand-in for UnityEngine.SceneManagement. Scenes are engine assets and are not written as files:
// loading one unloads what DontDestroyOnLoad does not keep and raises sceneLoaded, where the host
// creates that scene's objects.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		public string name { get; internal set; }
		public int buildIndex { get; internal set; }
		public bool IsValid() => name != null;
		public override string ToString() => name;

		public GameObject[] GetRootGameObjects()
		{
			var scene = name;
			return Object.FindObjectsOfType<GameObject>(true).Where(g => g.transform.parent == null && !g.keep && g.scene.name == scene).ToArray();
		}
	}

	public static class SceneManager
	{
		/// <summary>The scenes of the build, by build index.</summary>
		public static readonly List<string> BuildScenes = new List<string> { "LoadingScene", "MainMenuScene", "GameScene" };

		private static Scene active;
		private static readonly List<(string name, AsyncOperation op)> pending = new List<(string, AsyncOperation)>();

		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene() => active;
		public static Scene GetSceneByName(string name) => active.name == name ? active : default;
		public static bool SetActiveScene(Scene scene) => scene.IsValid() && scene.name == active.name;

		public static void LoadScene(int index) => LoadScene(BuildScenes[index]);
		public static void LoadScene(string name, LoadSceneMode mode = LoadSceneMode.Single) => LoadSceneAsync(name, mode);

		public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode = LoadSceneMode.Single)
		{
			var op = new AsyncOperation();
			pending.Add((name, op));
			return op;
		}

		/// <summary>Called by the frame loop at the start of each frame: loads the scenes that are due.</summary>
		internal static void Process()
		{
			foreach (var (name, op) in pending.ToList())
			{
				if (op.progress < 0.9f)
				{
					op.progress = 0.9f;
					if (!op.allowSceneActivation) continue;
				}
				if (!op.allowSceneActivation) continue;
				pending.Remove((name, op));
				Load(name);
				op.Complete();
			}
		}

		/// <summary>Unloads the current scene and loads another at once; the host calls it for the first scene.</summary>
		public static void Load(string name)
		{
			foreach (var go in Object.FindObjectsOfType<GameObject>(true).Where(g => g.transform.parent == null && !g.keep).ToList())
				Engine.DestroyNow(go);
			active = new Scene { name = name, buildIndex = BuildScenes.IndexOf(name) };
			Engine.Build(() => sceneLoaded?.Invoke(active, LoadSceneMode.Single));
		}

		internal static void Reset()
		{
			active = default;
			pending.Clear();
			sceneLoaded = null;
		}
	}
}
