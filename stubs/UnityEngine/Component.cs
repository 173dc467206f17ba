// Stands in for the Unity engine: Component, Behaviour, MonoBehaviour (coroutines, Invoke) and Transform.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;
		internal bool entered;
		internal bool awoken;
		internal bool started;

		public GameObject gameObject { get { return go; } }

		public Transform transform { get { return go.transformField; } }

		public override string name { get { return go.name; } set { go.name = value; } }

		public string tag { get { return go.tag; } set { go.tag = value; } }

		public Component GetComponent(Type type) { return go.GetComponent(type); }

		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }

		public T[] GetComponents<T>() where T : Component { return go.GetComponents<T>(); }

		public T GetComponentInChildren<T>() where T : Component { return go.GetComponentInChildren<T>(); }

		public T[] GetComponentsInChildren<T>() where T : Component { return go.GetComponentsInChildren<T>(); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return go.GetComponentsInChildren<T>(includeInactive); }

		public Camera camera { get { return go.GetComponent<Camera>(); } }

		public Renderer renderer { get { return go.GetComponent<Renderer>(); } }

		public ParticleSystem particleSystem { get { return go.GetComponent<ParticleSystem>(); } }

		public Collider collider { get { return go.GetComponent<Collider>(); } }

		public Collider2D collider2D { get { return go.GetComponent<Collider2D>(); } }

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			go.SendMessage(methodName, value, options);
		}
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				EngineHost.EnabledChanged(this);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartCoroutine(this, routine, null); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			var method = value == null ? EngineHost.FindMethod(GetType(), methodName, 0) : EngineHost.FindMethod(GetType(), methodName, 1) ?? EngineHost.FindMethod(GetType(), methodName, 0);
			if (method == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			var routine = (IEnumerator)method.Invoke(this, method.GetParameters().Length == 1 ? new[] { value } : null);
			return EngineHost.StartCoroutine(this, routine, methodName);
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine co in EngineHost.coroutines)
				if (co.owner == this && co.methodName == methodName) co.done = true;
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine co in EngineHost.coroutines)
				if (co.owner == this && co.routine == routine) co.done = true;
		}

		public void StopAllCoroutines() { EngineHost.StopCoroutines(this); }

		public void Invoke(string methodName, float time)
		{
			EngineHost.invokes.Add(new EngineHost.Invocation { owner = this, methodName = methodName, due = EngineHost.timeD + time });
		}
	}

	public class Transform : Component, IEnumerable
	{
		[SerializeField] Vector3 m_LocalPosition;
		[SerializeField] Quaternion m_LocalRotation = Quaternion.identity;
		[SerializeField] Vector3 m_LocalScale = Vector3.one;
		internal Transform parentField;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }

		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }

		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

		public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { m_LocalRotation = Quaternion.Euler(value); } }

		public Vector3 lossyScale
		{
			get { return (object)parentField == null ? m_LocalScale : Vector3.Scale(parentField.lossyScale, m_LocalScale); }
		}

		public Vector3 position
		{
			get { return (object)parentField == null ? m_LocalPosition : parentField.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = (object)parentField == null ? value : parentField.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return (object)parentField == null ? m_LocalRotation : parentField.rotation * m_LocalRotation; }
			set { m_LocalRotation = (object)parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 TransformPoint(Vector3 point) { return position + Vector3.Scale(lossyScale, point); }

		public Vector3 InverseTransformPoint(Vector3 point) { return Vector3.Divide(point - position, lossyScale); }

		public Transform parent { get { return parentField; } set { SetParent(value, true); } }

		public Transform root { get { return (object)parentField == null ? this : parentField.root; } }

		public void SetParent(Transform newParent) { SetParent(newParent, true); }

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Vector3 worldScale = lossyScale;
			var before = EngineHost.ActiveStates(go);
			if ((object)parentField != null) parentField.children.Remove(this);
			parentField = newParent;
			if ((object)newParent != null) newParent.children.Add(this);
			if (worldPositionStays)
			{
				position = worldPosition;
				rotation = worldRotation;
				m_LocalScale = (object)newParent == null ? worldScale : Vector3.Divide(worldScale, newParent.lossyScale);
			}
			EngineHost.ActiveChanged(before);
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index) { return children[index]; }

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		internal Transform FindDirect(string childName)
		{
			foreach (Transform child in children)
				if (child.go.name == childName) return child;
			return null;
		}

		internal Transform FindPath(string path, bool create)
		{
			Transform t = this;
			if (path == "") return t;
			foreach (string part in path.Split('/'))
			{
				Transform next = t.FindDirect(part);
				if ((object)next == null)
				{
					if (!create) return null;
					next = EngineHost.MakePlaceholder(t.go, part).transform;
				}
				t = next;
			}
			return t;
		}

		public Transform FindChild(string name) { return FindPath(name, true); }
	}
}
