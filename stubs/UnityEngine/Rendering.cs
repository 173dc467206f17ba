// Stands in for the Unity engine: cameras, renderers, assets, particles, animators, audio and the immediate GUI; values are kept, nothing is drawn or played; one-shot sounds go to the log.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5f;
		public int cullingMask = -1;
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;

		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		public static Camera main
		{
			get
			{
				foreach (Camera c in FindObjectsOfType<Camera>())
					if (c.enabled && c.gameObject.tag == "MainCamera") return c;
				return null;
			}
		}

		/// <summary>
		/// Maps as an orthographic camera even when orthographic is false, where Unity would use
		/// the perspective projection.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 p = transform.position;
			float halfHeight = orthographicSize, halfWidth = orthographicSize * aspect;
			return new Vector3(p.x + (position.x / pixelWidth * 2f - 1f) * halfWidth, p.y + (position.y / pixelHeight * 2f - 1f) * halfHeight, p.z + position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 p = transform.position;
			float halfHeight = orthographicSize, halfWidth = orthographicSize * aspect;
			return new Vector3(((position.x - p.x) / halfWidth + 1f) * 0.5f * pixelWidth, ((position.y - p.y) / halfHeight + 1f) * 0.5f * pixelHeight, position.z - p.z);
		}

		/// <summary>
		/// Gives a default ray whatever the position, unlike Unity, which casts through that screen
		/// point.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 position) { return new Ray(); }
	}

	public class Renderer : Behaviour
	{
		public Material sharedMaterial;
		public string sortingLayerName = "Default";
		public int sortingOrder;

		public Material material
		{
			get { return sharedMaterial ?? (sharedMaterial = new Material()); }
			set { sharedMaterial = value; }
		}

		/// <summary>
		/// A zero-size box at the position, unlike Unity, whose renderer bounds enclose the drawn
		/// geometry.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class MeshRenderer : Renderer { }

	public class ParticleSystemRenderer : Renderer { }

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
	}

	public sealed class MeshFilter : Component
	{
		public Mesh sharedMesh;

		public Mesh mesh { get { return sharedMesh ?? (sharedMesh = new Mesh()); } set { sharedMesh = value; } }
	}

	public sealed class Mesh : Object
	{
		public Bounds bounds;
		public Vector3[] vertices = new Vector3[0];
	}

	public sealed class Sprite : Object { }

	public class Texture : Object
	{
		public int width = 1;
		public int height = 1;
	}

	public sealed class Texture2D : Texture { }

	public class Material : Object
	{
		public Color color = Color.white;
	}

	public sealed class ParticleSystem : Component
	{
		public bool enableEmission = true;

		public void Play() { }
		public void Stop() { }
		public void Clear() { }
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true;

		public void ClearParticles() { }
	}

	public class Animator : Behaviour
	{
		public readonly HashSet<string> triggers = new HashSet<string>();

		public static int StringToHash(string name)
		{
			unchecked
			{
				int hash = (int)2166136261;
				foreach (char c in name) hash = (hash ^ c) * 16777619;
				return hash;
			}
		}

		public void SetTrigger(string name) { triggers.Add(name); }
		public void ResetTrigger(string name) { triggers.Remove(name); }
		public void SetInteger(int id, int value) { }
		public void Play(int stateNameHash) { }
	}

	public sealed class AudioClip : Object
	{
		public float length = 1f;
	}

	public sealed class AudioSource : Behaviour
	{
		public float volume = 1f;
		public AudioClip clip;
		public bool loop;
		bool playing;
		float startTime;

		public bool isPlaying
		{
			get { return playing && clip != null && (loop || Time.time < startTime + clip.length); }
		}

		public void Play()
		{
			playing = true;
			startTime = Time.time;
		}

		public void Stop() { playing = false; }

		public void PlayOneShot(AudioClip clip) { Debug.Log("Sound: " + clip.name); }
	}

	public class GUIStyle { }

	public class GUIContent
	{
		public GUIContent(string text) { }
	}

	public static class GUI
	{
		public static void DrawTexture(Rect position, Texture image) { }
		public static void Label(Rect position, string text, GUIStyle style) { }
	}

	public static class GUILayoutUtility
	{
		/// <summary>
		/// Always a 100 by 20 rect at the origin, whatever the content and style, unlike Unity's
		/// layout.
		/// </summary>
		public static Rect GetRect(GUIContent content, GUIStyle style) { return new Rect(0f, 0f, 100f, 20f); }
	}
}
