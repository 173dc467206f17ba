// Stands in for the Unity engine: the player loop (frames, messages, coroutines, scenes, Instantiate, placeholders).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		public static float frameTime = 0.05f;
		public static readonly List<Exception> exceptions = new List<Exception>();
		public static bool quit;

		internal static double timeD;
		internal static int creatingAssets;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static string pendingLevel;

		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Stack<List<Component>> deferred = new Stack<List<Component>>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		internal static readonly Assembly stubs = typeof(EngineHost).Assembly;

		internal class Invocation
		{
			public MonoBehaviour owner;
			public string methodName;
			public double due;
		}

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		public static void Boot(string firstScene)
		{
			Application.loadedLevelName = firstScene;
			BuildScene(scenes[firstScene]);
		}

		public static void Step()
		{
			Time.frameCount++;
			// Time advances by the fixed frameTime on each Step, so with the default 0.05
			// Time.time reaches about 1.0 after 20 frames, whereas Unity measures the real time
			// that has passed.
			timeD += frameTime;
			Time.time = (float)timeD;
			Time.deltaTime = frameTime;
			Input.NewFrame();

			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (b.started || !Runs(b)) continue;
				b.started = true;
				var routine = Call(b, "Start") as IEnumerator;
				if (routine != null) b.StartCoroutine(routine);
			}
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.started && Runs(b)) Call(b, "Update");

			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done) continue;
				if (co.owner.destroyed || !co.owner.go.activeInHierarchy) co.done = true;
				else if (Ready(co)) Advance(co);
			}
			coroutines.RemoveAll(co => co.done);

			foreach (Invocation inv in invokes.ToArray())
			{
				if (timeD < inv.due - 1e-6) continue;
				invokes.Remove(inv);
				if (!inv.owner.destroyed) Call(inv.owner, inv.methodName);
			}

			var queue = destroyQueue.ToArray();
			destroyQueue.Clear();
			foreach (Object o in queue) DestroyNow(o);
			Purge();

			if (pendingLevel != null) LoadPendingLevel();
		}

		public static void Run(float seconds)
		{
			double end = timeD + seconds;
			while (timeD < end - 1e-6) Step();
		}

		public static void SetPointer(Vector2 screenPos, bool down) { Input.Set(screenPos, down); }

		public static GameObject MakePrefab(string name) { return new GameObject(name, true); }

		public static GameObject[] SceneObjects()
		{
			return objects.FindAll(go => !go.destroyed && !go.isAsset).ToArray();
		}

		public static void Reset()
		{
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			invokes.Clear();
			destroyQueue.Clear();
			deferred.Clear();
			exceptions.Clear();
			pendingLevel = null;
			quit = false;
			creatingAssets = 0;
			Resources.Clear();
			timeD = 0;
			Time.time = 0;
			Time.deltaTime = 0;
			Time.frameCount = 0;
			Application.loadedLevelName = "";
			Screen.ResetValues();
			PlayerPrefs.Load();
			Input.Set(Vector2.zero, false);
			Input.NewFrame();
			Input.NewFrame();
		}

		// ---- lifecycle

		static bool Runs(MonoBehaviour b)
		{
			return !b.destroyed && b.awoken && b.enabled && !b.go.isAsset && b.go.activeInHierarchy;
		}

		internal static Component CreateComponent(GameObject go, Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = go;
			go.components.Add(c);
			if (c is MonoBehaviour) behaviours.Add((MonoBehaviour)c);
			return c;
		}

		// A component enters the world: placeholders, then Awake (now, or when the deferring build ends).
		internal static void Enter(List<Component> added)
		{
			if (deferred.Count > 0) deferred.Peek().AddRange(added);
			else Flush(added);
		}

		static void Flush(List<Component> added)
		{
			foreach (Component c in added)
			{
				if (c.destroyed) continue;
				Placeholders.Fill(c);
				c.entered = true;
			}
			foreach (Component c in added)
				if (!c.destroyed && !c.go.isAsset && c.go.activeInHierarchy) Awaken(c);
		}

		static void Awaken(Component c)
		{
			if (c.awoken) return;
			c.awoken = true;
			var b = c as MonoBehaviour;
			if (b == null) return;
			Call(b, "Awake");
			if (b.enabled && !b.destroyed && b.go.activeInHierarchy) Call(b, "OnEnable");
		}

		internal static void BeginDeferred() { deferred.Push(new List<Component>()); }

		internal static void EndDeferred() { Flush(deferred.Pop()); }

		static void BuildScene(Action build)
		{
			BeginDeferred();
			try { build(); }
			finally { EndDeferred(); }
		}

		internal static List<KeyValuePair<MonoBehaviour, bool>> ActiveStates(GameObject root)
		{
			var list = new List<KeyValuePair<MonoBehaviour, bool>>();
			if (!root.isAsset) CollectStates(root, list);
			return list;
		}

		static void CollectStates(GameObject go, List<KeyValuePair<MonoBehaviour, bool>> list)
		{
			bool active = go.activeInHierarchy;
			foreach (Component c in go.components)
				if (c is MonoBehaviour) list.Add(new KeyValuePair<MonoBehaviour, bool>((MonoBehaviour)c, active));
			foreach (Transform child in go.transformField.children) CollectStates(child.go, list);
		}

		internal static void ActiveChanged(List<KeyValuePair<MonoBehaviour, bool>> before)
		{
			foreach (var pair in before)
			{
				MonoBehaviour b = pair.Key;
				bool now = !b.destroyed && b.go.activeInHierarchy;
				if (now == pair.Value || b.destroyed) continue;
				if (now)
				{
					if (!b.awoken) { if (b.entered) Awaken(b); }
					else if (b.enabled) Call(b, "OnEnable");
				}
				else
				{
					if (b.awoken && b.enabled) Call(b, "OnDisable");
					StopCoroutines(b);
				}
			}
		}

		internal static void EnabledChanged(Behaviour behaviour)
		{
			var b = behaviour as MonoBehaviour;
			if (b == null || !b.awoken || b.destroyed || b.go.isAsset || !b.go.activeInHierarchy) return;
			Call(b, b.enabled ? "OnEnable" : "OnDisable");
		}

		// ---- messages

		internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
		{
			string key = type.FullName + ":" + name + ":" + parameterCount;
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && t != typeof(Object) && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (m.Name == name && m.GetParameters().Length == parameterCount) { found = m; break; }
			methods[key] = found;
			return found;
		}

		internal static object Call(Component c, string name)
		{
			MethodInfo m = FindMethod(c.GetType(), name, 0);
			return m == null ? null : Invoke(m, c, null);
		}

		internal static void Message(Component c, string name, object value)
		{
			MethodInfo m = null;
			if (value != null)
			{
				m = FindMethod(c.GetType(), name, 1);
				if (m != null && !m.GetParameters()[0].ParameterType.IsInstanceOfType(value)) m = null;
			}
			if (m != null) Invoke(m, c, new[] { value });
			else if ((m = FindMethod(c.GetType(), name, 0)) != null) Invoke(m, c, null);
		}

		static object Invoke(MethodInfo m, object target, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { LogException(e.InnerException); }
			catch (Exception e) { LogException(e); }
			return null;
		}

		internal static void LogException(Exception e)
		{
			exceptions.Add(e);
			Console.Error.WriteLine("Exception: " + e);
		}

		// ---- coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (owner.destroyed || !owner.go.activeInHierarchy)
			{
				Debug.LogWarning("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in coroutines)
				if (co.owner == owner) co.done = true;
		}

		static bool Ready(Coroutine co)
		{
			if (co.wait is Coroutine) return ((Coroutine)co.wait).done;
			if (co.wait is WWW) return ((WWW)co.wait).isDone;
			// A yielded AsyncOperation, or any yielded object other than a Coroutine, WWW or
			// WaitForSeconds, resumes on the next frame in this stub, whereas Unity waits for an
			// AsyncOperation to finish.
			if (Time.frameCount < co.resumeFrame) return false;
			return !(co.wait is WaitForSeconds) || timeD >= co.resumeTime - 1e-6;
		}

		static void Advance(Coroutine co)
		{
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (Exception e) { LogException(e); more = false; }
			if (!more) { co.done = true; return; }
			co.wait = co.routine.Current;
			co.resumeFrame = Time.frameCount + 1;
			if (co.wait is WaitForSeconds) co.resumeTime = timeD + ((WaitForSeconds)co.wait).seconds;
		}

		// ---- destroy, scenes

		internal static void DestroyLater(Object obj)
		{
			if (obj != null) destroyQueue.Add(obj);
		}

		static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			// A Transform falls through to the last branch and is only marked destroyed, whereas
			// Unity refuses to destroy a Transform and logs an error.
			var go = obj as GameObject;
			var c = obj as Component;
			if (go != null)
			{
				if ((object)go.transformField.parentField != null) go.transformField.parentField.children.Remove(go.transformField);
				DestroyTree(go);
			}
			else if (c != null && !(c is Transform))
			{
				DestroyComponent(c);
				c.go.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Transform child in go.transformField.children.ToArray()) DestroyTree(child.go);
			foreach (Component c in go.components) DestroyComponent(c);
			go.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			var b = c as MonoBehaviour;
			// Only OnDisable is sent here, whereas Unity also sends OnDestroy to a destroyed
			// MonoBehaviour, which this stub never calls.
			if (b != null && b.awoken && !b.go.isAsset && b.enabled && b.go.activeInHierarchy) Call(b, "OnDisable");
			c.destroyed = true;
		}

		static void Purge()
		{
			objects.RemoveAll(go => go.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
			invokes.RemoveAll(inv => inv.owner.destroyed);
		}

		static void LoadPendingLevel()
		{
			string level = pendingLevel;
			pendingLevel = null;
			Action build;
			if (!scenes.TryGetValue(level, out build))
			{
				Debug.LogError("Level '" + level + "' couldn't be loaded because it has not been registered");
				return;
			}
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && !go.isAsset && (object)go.transformField.parentField == null && !go.persistent) DestroyTree(go);
			Purge();
			Application.loadedLevelName = level;
			BuildScene(build);
			// OnLevelWasLoaded is looked up with no parameters, so a handler that takes the int
			// level index, as Unity's does, is never called here.
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (!b.destroyed && !b.go.isAsset && b.go.activeInHierarchy) Call(b, "OnLevelWasLoaded");
		}

		// ---- finding

		internal static Object[] FindAll(Type type, bool firstOnly)
		{
			var found = new List<Object>();
			foreach (GameObject go in objects)
			{
				if (go.destroyed || go.isAsset || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				else
					foreach (Component c in go.components)
						if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
				if (firstOnly && found.Count > 0) break;
			}
			Array result = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
			return (Object[])result;
		}

		// ---- placeholders

		internal static bool IsStubComponent(Type type)
		{
			return type.Assembly == stubs && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && type != typeof(Transform);
		}

		internal static GameObject MakePlaceholder(GameObject parent, string name)
		{
			var go = new GameObject(name, parent.isAsset);
			go.isPlaceholder = true;
			go.layer = parent.layer;
			go.transformField.parentField = parent.transformField;
			parent.transformField.children.Add(go.transformField);
			return go;
		}

		// ---- Instantiate

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? ((Component)original).go;
			var map = new Dictionary<Object, Object>();
			var pairs = new List<KeyValuePair<Component, Component>>();
			GameObject clone = CloneTree(source, map, pairs);
			foreach (var pair in pairs) Serialization.CopyFields(pair.Key, pair.Value, map);
			clone.name = source.name + "(Clone)";
			clone.transformField.position = position ?? source.transformField.position;
			clone.transformField.rotation = rotation ?? source.transformField.rotation;
			clone.transformField.localScale = source.transformField.localScale;
			Enter(pairs.ConvertAll(p => p.Value));
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			var go = new GameObject(source.name, false);
			go.activeField = source.activeField;
			go.tag = source.tag;
			go.layer = source.layer;
			go.isPlaceholder = source.isPlaceholder;
			map[source] = go;
			foreach (Component c in source.components)
			{
				if (c.destroyed) continue;
				Component copy = c is Transform ? go.transformField : CreateComponent(go, c.GetType());
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			foreach (Transform child in source.transformField.children)
			{
				if (child.destroyed) continue;
				GameObject childCopy = CloneTree(child.go, map, pairs);
				childCopy.transformField.parentField = go.transformField;
				go.transformField.children.Add(childCopy.transformField);
			}
			return go;
		}
	}
}
