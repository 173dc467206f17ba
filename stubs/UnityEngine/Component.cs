// Stands in for the Unity engine: Component, Behaviour, MonoBehaviour (coroutines, Invoke) and Transform.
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

		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }

		public T GetComponentInChildren<T>() where T : Component { return go.GetComponentInChildren<T>(); }

		public T[] GetComponentsInChildren<T>() where T : Component { return go.GetComponentsInChildren<T>(); }

		public Camera camera { get { return go.GetComponent<Camera>(); } }

		public Renderer renderer { get { return go.GetComponent<Renderer>(); } }

		public ParticleSystem particleSystem { get { return go.GetComponent<ParticleSystem>(); } }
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
			var method = EngineHost.FindMethod(GetType(), methodName, value == null ? 0 : 1);
			if (method == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			var routine = (IEnumerator)method.Invoke(this, value == null ? null : new[] { value });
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

		/// <summary>
		/// This stub only scales the point and ignores rotation, so position and
		/// InverseTransformPoint ignore it too. Unity's TransformPoint also rotates the point by
		/// the transform's rotation.
		/// </summary>
		public Vector3 TransformPoint(Vector3 point) { return position + Vector3.Scale(lossyScale, point); }

		public Vector3 InverseTransformPoint(Vector3 point) { return Vector3.Divide(point - position, lossyScale); }

		// Reparenting keeps the world position, rotation and scale.
		public Transform parent
		{
			get { return parentField; }
			set
			{
				Vector3 worldPosition = position;
				Quaternion worldRotation = rotation;
				Vector3 worldScale = lossyScale;
				var before = EngineHost.ActiveStates(go);
				if ((object)parentField != null) parentField.children.Remove(this);
				parentField = value;
				if ((object)value != null) value.children.Add(this);
				position = worldPosition;
				rotation = worldRotation;
				m_LocalScale = (object)value == null ? worldScale : Vector3.Divide(worldScale, value.lossyScale);
				EngineHost.ActiveChanged(before);
			}
		}

		public Transform root { get { return (object)parentField == null ? this : parentField.root; } }

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index) { return children[index]; }

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		// Placeholder rule (2): missing parts of the path are made as placeholders.
		public Transform FindChild(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
				t = t.children.Find(child => child.go.name == part) ?? EngineHost.MakePlaceholder(t.go, part).transform;
			return t;
		}
	}
}
