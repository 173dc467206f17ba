/*
 * Draws a segmented progress bar. SetProgress destroys the previous segment objects and spawns one
 * prefab instance per unit of total under a grid, marking the first amount of them filled. The
 * header label, background and grid are found by child path on first use and then cached in their
 * backing fields.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProgressBarWidget : MonoBehaviour {

	public GameObject segmentPrefab;

	private UILabel _headerLabel; 
	/// <summary>
	/// Found under the child named Name on first read; the setter can replace the cached label.
	/// </summary>
	private UILabel headerLabel
		{
		get
		{
			if(_headerLabel == null)
			{
				_headerLabel = this.gameObject.transform.FindChild("Name").gameObject.GetComponent<UILabel>();
			}
			return _headerLabel;
		}
		set
		{
			_headerLabel = value;
		}
	}
	
	private UISprite _backgroundSprite; 
	private UISprite backgroundSprite
	{
		get
		{
			if(_backgroundSprite == null)
			{
				_backgroundSprite = this.gameObject.transform.FindChild("Background").gameObject.GetComponent<UISprite>();
			}
			return _backgroundSprite;
		}
		set
		{
			_backgroundSprite = value;
		}
	}
	
	private UIGrid _grid;
	private UIGrid grid
	{
		get
		{
			if(_grid == null)
			{
				_grid = this.gameObject.transform.FindChild("Background/Grid").gameObject.GetComponent<UIGrid>();
			}
			return _grid;
		}
		set
		{
			_grid = value;
		}
	}
	
	private List<GameObject> segments = new List<GameObject>();
	private int lastAmount;
	private int lastTotal;
	private string lastHeader;
	/// <summary>
	/// Starts false, so the very first call always builds, even when header, amount and total equal
	/// the field defaults (null, 0, 0).
	/// </summary>
	private bool initialSetup;

	public int progressBarWidth = 210;

	
	
	public void SetProgress(string header, int amount, int total)
	{
		// Skips a rebuild only when header, amount and total are unchanged.
		if (lastAmount == amount && lastTotal == total && lastHeader == header && initialSetup) {
			return;
		}
		lastAmount = amount;
		lastTotal = total;
		lastHeader = header;
		initialSetup = true;
		
		ClearSegments();
		backgroundSprite.width= progressBarWidth+7;
		backgroundSprite.depth =
		headerLabel.depth=-2;
		headerLabel.text =  header;
		// Example with width 210: total 7 gives cells of 30, while total 4 gives cells of 52.5 and
		// sprites 52 wide after rounding. A total of 0 gives an infinite cell width and spawns no
		// segments.
		float segmentWidth = (float)progressBarWidth/(float)total;
		
		grid.cellWidth = segmentWidth;
		
		for(int i=0;i<total;i++)
		{
			GameObject segment = NGUITools.AddChild(grid.gameObject, segmentPrefab);
			
			segments.Add(segment);
			
			UISprite segmentSprite = segment.GetComponent<UISprite>();
			
			segmentSprite.depth = -1;
			segmentSprite.width = Mathf.RoundToInt(segmentWidth);
			
			// An amount above total fills every segment, and a zero or negative amount fills none.
			if(i<amount)
			{
				segmentSprite.spriteName = "INTERFACE_progress_bar_filled";
			}
			else
			{
				segmentSprite.spriteName = "INTERFACE_progress_bar_not_filled";
			}
		}
  
		grid.Reposition();
	}
	
	
	private void ClearSegments()
	{
		foreach(GameObject seg in segments)
		{
			NGUITools.Destroy(seg);
		}
		// The list is replaced only after every old segment has been passed to NGUITools.Destroy.
		segments = new List<GameObject>();
	}
}
