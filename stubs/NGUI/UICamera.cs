// Stands in for NGUI's UICamera: the UI camera and the input the player hands to NGUI objects.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public GameObject pressed;
		public GameObject dragged;
	}

	public static List<UICamera> list = new List<UICamera>();

	public static GameObject hoveredObject;

	public static MouseOrTouch currentTouch;

	public static int currentTouchID = -1;

	// The layer NGUI's widgets are on in this game, used when no UICamera is in the scene.
	const int uiLayer = 9;

	public static Camera mainCamera
	{
		get
		{
			list.RemoveAll(c => c == null);
			for (int i = 0; i < list.Count; ++i)
			{
				Camera cam = NGUITools.GetComp<Camera>(list[i].gameObject);
				if (list[i].enabled && list[i].gameObject.activeInHierarchy && cam != null) return cam;
			}
			return NGUITools.FindCameraForLayer(uiLayer);
		}
	}

	public static Camera currentCamera
	{
		get { return mainCamera; }
	}

	void Awake()
	{
		if (!list.Contains(this)) list.Add(this);
	}

	static void Notify(GameObject go, string funcName, object obj)
	{
		if (go != null && go.activeInHierarchy)
		{
			go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
		}
	}

	// An object NGUI's raycast would hit: active, its collider (if any) enabled, its buttons enabled.
	public static bool IsHittable(GameObject go)
	{
		if (go == null || !go.activeInHierarchy) return false;
		Collider col = NGUITools.GetComp<Collider>(go);
		if (col != null && !col.enabled) return false;
		foreach (UIButton button in go.GetComponents<UIButton>())
		{
			if (!button.isEnabled) return false;
		}
		return true;
	}

	// NGUI's raycast depth: the panel's depth first, then the widget's.
	static int RaycastDepth(GameObject go)
	{
		UIPanel panel = NGUITools.FindInParents<UIPanel>(go);
		UIWidget widget = NGUITools.GetComp<UIWidget>(go);
		return (panel != null ? panel.depth * 1000 : 0) + (widget != null ? widget.depth : 0);
	}

	// The active full-screen collider (a widget anchored to its UI root on every side) that NGUI's raycast
	// hits before go, and that takes go's input; objects outside that UI lie under it.
	public static GameObject Blocker(GameObject go)
	{
		GameObject top = null;
		int topDepth = 0;
		foreach (UIWidget w in Object.FindObjectsOfType<UIWidget>())
		{
			Transform root = w.transform.root;
			if (w.leftAnchor.target != root || w.rightAnchor.target != root || w.bottomAnchor.target != root || w.topAnchor.target != root) continue;
			if (NGUITools.GetComp<Collider>(w.gameObject) == null || !IsHittable(w.gameObject)) continue;
			int depth = RaycastDepth(w.gameObject);
			if (go.transform.root == root && depth <= RaycastDepth(go)) continue;
			if (top == null || depth > topDepth)
			{
				top = w.gameObject;
				topDepth = depth;
			}
		}
		return top;
	}

	static GameObject Hit(GameObject go)
	{
		GameObject blocker = (go != null) ? Blocker(go) : null;
		return (blocker != null) ? blocker : go;
	}

	static void Begin(GameObject go)
	{
		currentTouch = new MouseOrTouch();
		currentTouch.pressed = go;
		hoveredObject = go;
	}

	public static void Click(GameObject go)
	{
		go = Hit(go);
		if (!IsHittable(go)) return;
		Begin(go);
		Notify(go, "OnPress", true);
		Notify(go, "OnPress", false);
		Notify(go, "OnClick", null);
		currentTouch = null;
	}

	public static void Press(GameObject go, bool pressed)
	{
		go = Hit(go);
		if (pressed)
		{
			if (!IsHittable(go)) return;
			Begin(go);
			Notify(go, "OnPress", true);
			return;
		}
		// A drag that started while held (press and hold) ends with the release.
		GameObject dragged = (currentTouch != null) ? currentTouch.dragged : null;
		if (dragged == null && go != null)
		{
			foreach (UIDragDropItem item in go.GetComponents<UIDragDropItem>())
			{
				if (item.dragging) dragged = go;
			}
		}
		if (dragged != null) Notify(dragged, "OnDragEnd", null);
		Notify(go, "OnPress", false);
		currentTouch = null;
	}

	public static void DragAndDrop(GameObject item, GameObject surface)
	{
		item = Hit(item);
		if (!IsHittable(item)) return;
		Begin(item);
		Notify(item, "OnPress", true);
		currentTouch.dragged = item;
		Notify(item, "OnDragStart", null);
		// The player's drag is a press held long enough for press-and-hold items.
		foreach (UIDragDropItem d in item.GetComponents<UIDragDropItem>())
		{
			d.Hold();
		}
		GameObject dragged = currentTouch.dragged;
		if (dragged != null && surface != null)
		{
			Vector3 delta = surface.transform.position - dragged.transform.position;
			Notify(dragged, "OnDrag", new Vector2(delta.x, delta.y));
		}
		hoveredObject = Hit(surface);
		Notify(dragged, "OnDragEnd", null);
		Notify(item, "OnPress", false);
		currentTouch = null;
	}
}
