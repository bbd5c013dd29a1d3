// Stand-in for the Unity engine: Resources (assets read from the Resources folder beside the program),
// ScriptableObject and Sprite.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		// An image file of that path gives a Sprite; a JSON file whose keys are a ScriptableObject's
		// serialized fields gives that ScriptableObject; anything else gives null.
		internal static Object Load(string path, Type systemTypeInstance)
		{
			string key = path + "|" + systemTypeInstance.FullName;
			Object asset;
			if (loaded.TryGetValue(key, out asset) && asset)
				return asset;
			asset = null;
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			if (systemTypeInstance.IsAssignableFrom(typeof(Sprite)))
			{
				if (new[] { ".png", ".jpg", ".jpeg" }.Any(e => File.Exists(file + e)))
					asset = new Sprite();
			}
			// ScriptableObjects come from .json files here; Unity loads them from asset files made
			// in the editor.
			if (asset == null && typeof(ScriptableObject).IsAssignableFrom(systemTypeInstance) && !systemTypeInstance.IsAbstract && File.Exists(file + ".json"))
			{
				using (JsonDocument json = JsonDocument.Parse(File.ReadAllText(file + ".json")))
					asset = ScriptableObject.Create(systemTypeInstance, json.RootElement);
			}
			if (asset == null)
				return null;
			asset.name = Path.GetFileName(path);
			loaded[key] = asset;
			return asset;
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			if (assetToUnload is GameObject || assetToUnload is Component)
			{
				Debug.LogError("UnloadAsset may only be used on individual assets and can not be used on GameObject's / Components");
				return;
			}
			foreach (string key in loaded.Where(p => ReferenceEquals(p.Value, assetToUnload)).Select(p => p.Key).ToArray())
				loaded.Remove(key);
		}

		internal static void Reset() { loaded.Clear(); }
	}

	public class ScriptableObject : Object
	{
		/// <summary>
		/// No Awake or OnEnable runs here, unlike Unity's CreateInstance.
		/// </summary>
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)Create(typeof(T), null); }

		internal static ScriptableObject Create(Type type, JsonElement? json)
		{
			ScriptableObject instance = (ScriptableObject)Activator.CreateInstance(type, true);
			if (json.HasValue)
				Serialized.Fill(instance, json.Value);
			return instance;
		}
	}

	public sealed class Sprite : Object
	{
		internal Sprite() { }
	}
}
