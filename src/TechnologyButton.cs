/*
 * Makes a crafted technology an NGUI drag-and-drop item. A press released without dragging opens
 * the info popup in the City or RecipeSelection scene. A drag shrinks the item and, in City,
 * notifies CityGUI. On release, a 2D raycast under the first input looks for a Habitant that
 * accepts the technology, and the item returns to its original parent.
 */
using UnityEngine;

public class TechnologyButton : UIDragDropItem {

    protected BaseTechnology _baseTechnology;
    private CityGUI _cityGUI;
    private RecipeSelectionGUI _recipeGUI;

    public BaseTechnology baseTechnology {
        get { return _baseTechnology; }
        set { _baseTechnology = value;}
    }

    /// <summary>
    /// Looked up by object name on first use and cached; recipeGUI below works the same way.
    /// </summary>
    private CityGUI cityGUI {
        get {
            if (_cityGUI == null) {
                _cityGUI = GameObject.Find("CityGUI").GetComponent<CityGUI>();
            }
            return _cityGUI;
        }
        set { _cityGUI = value; }
    }

    private RecipeSelectionGUI recipeGUI {
        get {
            if (_recipeGUI == null) {
                _recipeGUI = GameObject.Find("RecipeSelectionGUI").GetComponent<RecipeSelectionGUI>();
            }
            return _recipeGUI;
        }
        set { _recipeGUI = value; }
    }

    /// <summary>
    /// Set in StartDragging and cleared on release; it separates a tap from a drag.
    /// </summary>
    bool dragging = false;

	public void SetTechnology (BaseTechnology baseTechnology) {
        this.baseTechnology = baseTechnology;
    }

    public void FullSize() {
        gameObject.transform.localScale = new Vector3(1, 1, 1);
    }

    protected override void OnPress(bool isPressed)
    {
        if (isPressed) {
            // The base fields set the drag start time to now plus pressAndHoldDelay; this override
            // replaces the base OnPress.
            mDragStartTime = RealTime.time + pressAndHoldDelay;
            mPressed = true;
        }
        else
        {
            if (mPressed && !dragging) {
                // In any other scene, a tap does nothing.
                if (Application.loadedLevelName == "City") {
                    cityGUI.ShowTechnologyInfoPopup(this.baseTechnology);
                } else if (Application.loadedLevelName == "RecipeSelection") {
                    recipeGUI.ShowTechnologyInfoPopup(this.baseTechnology);
                }
            }
            mPressed = false;
            dragging = false;
        }
    }

	// Used when an object is dragged (affects the scale when not dragging it anymore
	protected override void StartDragging()
	{
		// The item shrinks to 0.8 while dragged; FullSize restores 1 on release.
		gameObject.transform.localScale = 0.8f * new Vector3(1, 1, 1);
        Sounds.get.PlayStartDragging();
        dragging = true;
        if (Application.loadedLevelName == "City") {
            cityGUI.StartDraggingCraftedTech(baseTechnology);
        }
		base.StartDragging();
	}
	
	/// <summary>
	/// Called when a drag event ends. Note that 'surface' can be null if there is no collider under the mouse.
	/// </summary>
	protected override void OnDragDropRelease(GameObject surface)
	{
		FullSize();
		Sounds.get.PlayStopDragging();
        if (Application.loadedLevelName == "City") {
            cityGUI.StopDraggingCraftedTech();
        }
        // With cloneOnDrag, the dragged copy is destroyed instead of being returned.
        if (!cloneOnDrag)
        {
            mTouchID = int.MinValue;

            // Re-enables only the first of button, 3D collider or 2D collider that exists.
            if (mButton != null)
            {
                mButton.isEnabled = true;
            }
            else if (mCollider != null)
            {
                mCollider.enabled = true;
            }
            else if (mCollider2D != null)
            {
                mCollider2D.enabled = true;
            }


            // Only the first input's screen position is used, turned into a world point and cast
            // along forward.
            RaycastHit2D hit = Physics2D.Raycast(MainCamera.instance.camera.ScreenToWorldPoint(InputController.instance.inputs[0].position), Vector3.forward);


            if (hit)
            {


                Habitant habitantScript = hit.transform.GetComponent<Habitant>();

                // FulfillNeed is only asked when a Habitant was hit. On true, the technology is
                // removed from the save and a sound plays. Either way the item goes back to its
                // original parent.
                if (habitantScript != null && habitantScript.FulfillNeed(baseTechnology)) {
                    SaveController.instance.RemoveBaseTechnology(baseTechnology);
                    Sounds.get.PlayGrantedTechnologySound();
                    mTrans.parent = mParent;
                    transform.position = mTrans.parent.position;
                }
                else
                {
                    mTrans.parent = mParent;
                    transform.position = mTrans.parent.position;
                }

                // A hit on something without a Habitant logs the collider's name.
                if (habitantScript == null) { Debug.Log(hit.collider.name); }


            }

            else
            {
                mTrans.parent = mParent;
                transform.position = mTrans.parent.position;
            }

            // The grid and table are found again from the restored parent and flagged for
            // reposition, so the item is laid out back into its slot.
            mParent = mTrans.parent;
            mGrid = NGUITools.FindInParents<UIGrid>(mParent);
            mTable = NGUITools.FindInParents<UITable>(mParent);

            if (mDragScrollView != null)
               StartCoroutine(EnableDragScrollView());

            NGUITools.MarkParentAsChanged(gameObject);

            if (mTable != null)
                mTable.repositionNow = true;
            if (mGrid != null)
                mGrid.repositionNow = true;

            OnDragDropEnd();
        }
        else
        {
            NGUITools.Destroy(gameObject);
        }
	}
}
