// Stands in for the Unity engine: Resources, reading the game's assets from JSON files in the output folder.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly Dictionary<string, Object> blanks = new Dictionary<string, Object>();
		static readonly Dictionary<string, Type> componentTypes = new Dictionary<string, Type>();

		static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object asset;
			if (!cache.TryGetValue(path, out asset))
			{
				string file = Path.Combine(Folder, path + ".json");
				if (!File.Exists(file)) return null;
				// The cache is keyed by path alone, so a later Load of the same path with another
				// type reuses the first build.
				asset = Build(path, JObject.Parse(File.ReadAllText(file)), systemTypeInstance);
			}
			var go = asset as GameObject;
			if ((object)go != null && systemTypeInstance != typeof(GameObject) && typeof(Component).IsAssignableFrom(systemTypeInstance))
				return go.FindComponent(systemTypeInstance);
			return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			string folder = Path.Combine(Folder, path);
			if (!Directory.Exists(folder)) return new T[0];
			var names = new SortedSet<string>(StringComparer.Ordinal);
			foreach (string file in Directory.GetFiles(folder)) names.Add(Path.GetFileNameWithoutExtension(file));
			var assets = new List<T>();
			// Each file yields only a blank asset named after it, in ordinal name order; the
			// file's contents are never read, unlike Unity's LoadAll, which loads the assets.
			foreach (string name in names) assets.Add((T)BlankAsset(typeof(T), name));
			return assets.ToArray();
		}

		/// <summary>
		/// Nothing is unloaded in this stub; Unity frees the assets that are no longer referenced.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

		internal static void Clear()
		{
			cache.Clear();
			blanks.Clear();
		}

		internal static bool IsBlankAssetType(Type type)
		{
			return type == typeof(Sprite) || type == typeof(Texture2D) || type == typeof(Texture) || type == typeof(AudioClip) || type == typeof(Material) || type.Name == "UIAtlas";
		}

		// A blank asset of that type, one per type and name.
		internal static Object BlankAsset(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			Object asset;
			if (blanks.TryGetValue(key, out asset)) return asset;
			if (typeof(Component).IsAssignableFrom(type)) asset = new GameObject(name, true).AddComponent(type);
			else
			{
				asset = (Object)Activator.CreateInstance(type, true);
				asset.name = name;
			}
			blanks[key] = asset;
			return asset;
		}

		static Object Build(string path, JObject data, Type type)
		{
			string fileName = path.Substring(path.LastIndexOf('/') + 1);
			bool prefab = data["components"] != null;
			if (!prefab && !typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject) && type != typeof(Object))
			{
				var asset = (Object)Activator.CreateInstance(type, true);
				asset.name = fileName;
				cache[path] = asset;
				Serialization.Populate(data, asset);
				return asset;
			}
			var fills = new List<KeyValuePair<Object, JObject>>();
			EngineHost.creatingAssets++;
			EngineHost.BeginDeferred();
			try
			{
				GameObject root = prefab ? BuildPrefab(data, fileName, fills) : new GameObject(fileName);
				if (!prefab && typeof(Component).IsAssignableFrom(type)) fills.Add(new KeyValuePair<Object, JObject>(root.AddComponent(type), data));
				cache[path] = root;
				foreach (var fill in fills) Serialization.Populate(fill.Value, fill.Key);
				return root;
			}
			finally
			{
				EngineHost.creatingAssets--;
				EngineHost.EndDeferred();
			}
		}

		static GameObject BuildPrefab(JObject node, string defaultName, List<KeyValuePair<Object, JObject>> fills)
		{
			var go = new GameObject((string)node["name"] ?? defaultName);
			if (node["active"] != null) go.activeField = (bool)node["active"];
			foreach (JProperty property in ((JObject)node["components"]).Properties())
			{
				Type type = ComponentType(property.Name);
				if (type == null)
				{
					Debug.LogError("Resources: unknown component type " + property.Name);
					continue;
				}
				Component c = type == typeof(Transform) ? go.transformField : go.AddComponent(type);
				fills.Add(new KeyValuePair<Object, JObject>(c, property.Value as JObject ?? new JObject()));
			}
			return go;
		}

		static Type ComponentType(string name)
		{
			Type found;
			if (componentTypes.TryGetValue(name, out found)) return found;
			foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = assembly.GetTypes(); }
				catch (System.Reflection.ReflectionTypeLoadException e) { types = e.Types; }
				foreach (Type t in types)
					if (t != null && t.Name == name && typeof(Component).IsAssignableFrom(t)) { found = t; break; }
				if (found != null) break;
			}
			if (found != null) componentTypes[name] = found;
			return found;
		}
	}
}
