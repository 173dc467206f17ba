// Stands in for the Unity engine: GameObject, the node that holds components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal Transform transformField;
		internal bool activeField = true;
		internal bool isAsset;
		internal bool isPlaceholder;
		internal bool persistent;

		/// <summary>
		/// Any string is accepted as a tag here, whereas Unity throws when the tag has not been
		/// defined.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, EngineHost.creatingAssets > 0) { }

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			isAsset = asset;
			transformField = (Transform)EngineHost.CreateComponent(this, typeof(Transform));
			EngineHost.objects.Add(this);
		}

		public Transform transform { get { return transformField; } }

		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return activeField; } }

		public bool activeInHierarchy
		{
			get { return activeField && ((object)transformField.parentField == null || transformField.parentField.go.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (activeField == value) return;
			var before = EngineHost.ActiveStates(this);
			activeField = value;
			EngineHost.ActiveChanged(before);
		}

		internal Component FindComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		// Placeholder rule (3): a placeholder gets the engine or NGUI component asked of it.
		T FoundOrAdded<T>(Component found) where T : Component
		{
			if ((object)found == null && isPlaceholder && EngineHost.IsStubComponent(typeof(T))) found = AddComponent(typeof(T));
			return found as T;
		}

		public T GetComponent<T>() where T : Component { return FoundOrAdded<T>(FindComponent(typeof(T))); }

		public T[] GetComponents<T>() where T : Component
		{
			var list = new List<T>();
			foreach (Component c in components)
				if (!c.destroyed && c is T) list.Add((T)c);
			return list.ToArray();
		}

		Component FindInChildren(Type type)
		{
			if (activeInHierarchy)
			{
				Component c = FindComponent(type);
				if ((object)c != null) return c;
			}
			foreach (Transform child in transformField.children)
			{
				Component c = child.go.FindInChildren(type);
				if ((object)c != null) return c;
			}
			return null;
		}

		public T GetComponentInChildren<T>() where T : Component { return FoundOrAdded<T>(FindInChildren(typeof(T))); }

		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			var list = new List<Component>();
			CollectInChildren(type, includeInactive, list);
			return list.ToArray();
		}

		public T[] GetComponentsInChildren<T>() where T : Component { return Array.ConvertAll(GetComponentsInChildren(typeof(T)), c => (T)c); }

		void CollectInChildren(Type type, bool includeInactive, List<Component> list)
		{
			if (includeInactive || activeInHierarchy)
				foreach (Component c in components)
					if (!c.destroyed && type.IsInstanceOfType(c)) list.Add(c);
			foreach (Transform child in transformField.children) child.go.CollectInChildren(type, includeInactive, list);
		}

		public Component AddComponent(Type type)
		{
			Component c = EngineHost.CreateComponent(this, type);
			var added = new List<Component> { c };
			if (c is ParticleSystem && (object)FindComponent(typeof(Renderer)) == null) added.Add(EngineHost.CreateComponent(this, typeof(ParticleSystemRenderer)));
			EngineHost.Enter(added);
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			// The options argument is ignored, so a missing receiver logs nothing, whereas Unity
			// logs an error under RequireReceiver.
			if (!activeInHierarchy) return;
			foreach (Component c in components.ToArray())
				if (!c.destroyed && c is MonoBehaviour) EngineHost.Message(c, methodName, value);
		}

		public static GameObject Find(string name)
		{
			// Only the whole name is compared, so "Parent/Child" is not resolved as a path, as
			// Unity's Find would resolve it.
			foreach (GameObject go in EngineHost.objects)
				if (!go.destroyed && !go.isAsset && go.name == name && go.activeInHierarchy) return go;
			return null;
		}

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			// Unity also adds a collider to a primitive, while this stub adds only a filter with
			// an empty Mesh and a renderer.
			var go = new GameObject(type.ToString());
			go.AddComponent<MeshFilter>().sharedMesh = new Mesh();
			go.AddComponent<MeshRenderer>();
			return go;
		}
	}

	public enum PrimitiveType { Sphere }
}
