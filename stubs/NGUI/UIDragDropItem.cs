// Stands in for NGUI 3.7's UIDragDropItem: drag (or drag a clone), reparent under UIDragDropRoot, drop into a UIDragDropContainer.
using System.Collections;
using UnityEngine;

public class UIDragDropItem : MonoBehaviour
{
	/// <summary>
	/// NGUI also has Horizontal and Vertical restrictions, which make OnDragStart ignore drags
	/// along the other axis. This stub has only these two.
	/// </summary>
	public enum Restriction
	{
		None,
		PressAndHold,
	}

	public Restriction restriction = Restriction.None;
	public bool cloneOnDrag = false;
	public float pressAndHoldDelay = 1f;

	protected Transform mTrans;
	protected Transform mParent;
	protected Collider mCollider;
	protected Collider2D mCollider2D;
	protected UIButton mButton;
	protected UIGrid mGrid;
	protected UITable mTable;
	protected int mTouchID = int.MinValue;
	protected float mDragStartTime = 0f;
	protected UIDragScrollView mDragScrollView = null;
	protected bool mPressed = false;
	protected bool mDragging = false;

	internal bool dragging
	{
		get { return mDragging; }
	}

	protected virtual void Start()
	{
		mTrans = transform;
		mCollider = NGUITools.GetComp<Collider>(gameObject);
		mCollider2D = NGUITools.GetComp<Collider2D>(gameObject);
		mButton = NGUITools.GetComp<UIButton>(gameObject);
		mDragScrollView = NGUITools.GetComp<UIDragScrollView>(gameObject);
	}

	protected virtual void OnPress(bool isPressed)
	{
		if (isPressed)
		{
			mDragStartTime = RealTime.time + pressAndHoldDelay;
			mPressed = true;
		}
		else
		{
			mPressed = false;
		}
	}

	protected virtual void Update()
	{
		if (restriction == Restriction.PressAndHold)
		{
			if (mPressed && !mDragging && mDragStartTime < RealTime.time) StartDragging();
		}
	}

	// The hold of a press-and-hold item, when the player drags it at once.
	internal void Hold()
	{
		if (restriction == Restriction.PressAndHold && mPressed && !mDragging) StartDragging();
	}

	protected virtual void OnDragStart()
	{
		if (!enabled || mTouchID != int.MinValue) return;
		if (restriction == Restriction.PressAndHold) return;
		StartDragging();
	}

	protected virtual void StartDragging()
	{
		if (mDragging) return;
		if (mTrans == null) Start();
		if (cloneOnDrag)
		{
			GameObject clone = NGUITools.AddChild(transform.parent.gameObject, gameObject);
			clone.transform.localPosition = transform.localPosition;
			clone.transform.localRotation = transform.localRotation;
			clone.transform.localScale = transform.localScale;
			if (UICamera.currentTouch != null) UICamera.currentTouch.dragged = clone;
			UIDragDropItem item = NGUITools.GetComp<UIDragDropItem>(clone);
			item.mDragging = true;
			item.Start();
			item.OnDragDropStart();
		}
		else
		{
			mDragging = true;
			OnDragDropStart();
		}
	}

	// The stand-in's drag moves by a world-space delta (to the drop surface).
	protected virtual void OnDrag(Vector2 delta)
	{
		if (!mDragging || !enabled || mTouchID != UICamera.currentTouchID) return;
		mTrans.position += new Vector3(delta.x, delta.y, 0f);
	}

	protected virtual void OnDragEnd()
	{
		if (!enabled || mTouchID != UICamera.currentTouchID || !mDragging) return;
		mDragging = false;
		OnDragDropRelease(UICamera.hoveredObject);
	}

	protected virtual void OnDragDropStart()
	{
		if (mDragScrollView != null) mDragScrollView.enabled = false;
		if (mButton != null) mButton.isEnabled = false;
		else if (mCollider != null) mCollider.enabled = false;
		else if (mCollider2D != null) mCollider2D.enabled = false;

		mTouchID = UICamera.currentTouchID;
		mParent = mTrans.parent;
		// NGUI also finds the UITable above the item here and again on release, and sets that
		// table to reposition. This stub never sets mTable, so no table is repositioned.
		mGrid = NGUITools.FindInParents<UIGrid>(mParent);

		if (UIDragDropRoot.root != null) mTrans.parent = UIDragDropRoot.root;

		Vector3 pos = mTrans.localPosition;
		pos.z = 0f;
		mTrans.localPosition = pos;

		NGUITools.MarkParentAsChanged(gameObject);
		if (mGrid != null) mGrid.repositionNow = true;
	}

	protected virtual void OnDragDropRelease(GameObject surface)
	{
		if (!cloneOnDrag)
		{
			mTouchID = int.MinValue;
			if (mButton != null) mButton.isEnabled = true;
			else if (mCollider != null) mCollider.enabled = true;
			else if (mCollider2D != null) mCollider2D.enabled = true;

			UIDragDropContainer container = surface ? NGUITools.FindInParents<UIDragDropContainer>(surface) : null;
			if (container != null)
			{
				mTrans.parent = (container.reparentTarget != null) ? container.reparentTarget : container.transform;
				Vector3 pos = mTrans.localPosition;
				pos.z = 0f;
				mTrans.localPosition = pos;
			}
			else
			{
				mTrans.parent = mParent;
			}

			mParent = mTrans.parent;
			mGrid = NGUITools.FindInParents<UIGrid>(mParent);
			if (mDragScrollView != null) StartCoroutine(EnableDragScrollView());
			NGUITools.MarkParentAsChanged(gameObject);
			if (mGrid != null) mGrid.repositionNow = true;
			OnDragDropEnd();
		}
		else
		{
			NGUITools.Destroy(gameObject);
		}
	}

	protected virtual void OnDragDropEnd()
	{
	}

	protected IEnumerator EnableDragScrollView()
	{
		yield return null;
		if (mDragScrollView != null) mDragScrollView.enabled = true;
	}
}
