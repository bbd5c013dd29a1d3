// Stand-in for the Unity engine: scenes (SceneManager, Scene, LoadSceneMode) and AsyncOperation. Engine
// scene files are not written, so a loaded scene starts empty.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class AsyncOperation
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }

		public bool allowSceneActivation { get; set; } = true;
	}
}

namespace UnityEngine.SceneManagement
{
	internal class SceneData
	{
		internal string name, path;
		internal bool loaded = true;
	}

	public struct Scene
	{
		internal readonly SceneData data;

		internal Scene(SceneData data) { this.data = data; }
		public string name { get { return data == null ? null : data.name; } }
		public bool isLoaded { get { return data != null && data.loaded; } }
		public bool IsValid() { return data != null && data.loaded; }

		/// <summary>
		/// Internal here, public in Unity.
		/// </summary>
		internal GameObject[] GetRootGameObjects()
		{
			SceneData scene = data;
			return World.objects.Where(g => g.transform.parent == null && g.sceneData == scene).ToArray();
		}
	}

	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public static class SceneManager
	{
		static readonly List<SceneData> scenes = new List<SceneData>();
		static readonly List<Loading> loading = new List<Loading>();
		static SceneData active;

		class Loading
		{
			internal AsyncOperation operation;
			internal string path;
			internal int steps;
		}

		// One scene, "Main", is there from the start.
		static List<SceneData> Scenes
		{
			get
			{
				if (active == null)
					Reset();
				return scenes;
			}
		}

		internal static SceneData Active { get { return Scenes.Count > 0 ? active : null; } }

		internal static void Reset()
		{
			scenes.Clear();
			loading.Clear();
			scenes.Add(active = Data("Main"));
		}

		static SceneData Data(string nameOrPath)
		{
			string path = nameOrPath.StartsWith("Assets/") ? nameOrPath : "Assets/" + nameOrPath;
			return new SceneData { name = Path.GetFileNameWithoutExtension(nameOrPath), path = path.EndsWith(".unity") ? path : path + ".unity" };
		}

		static SceneData Named(string nameOrPath)
		{
			SceneData wanted = Data(nameOrPath);
			return Scenes.FirstOrDefault(s => s.path == wanted.path) ?? Scenes.FirstOrDefault(s => s.name == nameOrPath);
		}

		public static Scene GetActiveScene() { return new Scene(Active); }
		public static Scene GetSceneByName(string name) { return new Scene(Named(name)); }

		// Progress rises 0.3 a frame up to 0.9 and stays there until allowSceneActivation; the
		// frame after that the scene is loaded and the operation done.
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			// The mode is ignored, so each load adds a scene and keeps the others; Unity's Single
			// mode unloads the loaded scenes.
			Loading load = new Loading { operation = new AsyncOperation(), path = sceneName };
			loading.Add(load);
			return load.operation;
		}

		internal static void Progress()
		{
			foreach (Loading load in loading.ToArray())
			{
				AsyncOperation operation = load.operation;
				if (operation.progress < 0.9f)
					operation.progress = Math.Min(0.9f, ++load.steps * 0.3f);
				else if (operation.allowSceneActivation)
				{
					loading.Remove(load);
					SceneData scene = Data(load.path);
					scenes.Add(scene);
					operation.progress = 1f;
					operation.isDone = true;
				}
			}
		}

		public static AsyncOperation UnloadSceneAsync(string sceneName)
		{
			Scene scene = new Scene(Named(sceneName));
			if (!scene.isLoaded || !Scenes.Contains(scene.data))
				return null;
			if (scenes.Count == 1)
			{
				Debug.LogError("Unloading the last loaded scene " + scene.data.path + "(" + scene.name + "), is not supported.");
				return null;
			}
			Unload(scene.data);
			// The unload finishes at once and the operation is already done, whereas Unity unloads
			// over later frames.
			return new AsyncOperation { progress = 1f, isDone = true };
		}

		static void Unload(SceneData scene)
		{
			foreach (GameObject root in new Scene(scene).GetRootGameObjects())
				Object.Destroy(root);
			scenes.Remove(scene);
			scene.loaded = false;
			if (active == scene)
				active = scenes.FirstOrDefault();
		}

		// Moves the source scene's root objects into the destination and unloads the source.
		public static void MergeScenes(Scene sourceScene, Scene destinationScene)
		{
			if (!sourceScene.isLoaded || !destinationScene.isLoaded || sourceScene.data == destinationScene.data)
				throw new ArgumentException("MergeScenes needs two different loaded scenes.");
			foreach (GameObject root in sourceScene.GetRootGameObjects())
				root.sceneData = destinationScene.data;
			bool wasActive = active == sourceScene.data;
			Unload(sourceScene.data);
			if (wasActive)
				active = destinationScene.data;
		}
	}
}
