// Stands in for NGUI's UITable: the repositionNow flag the game sets after drops (no scene holds a table).
public class UITable : UIWidgetContainer
{
	public bool repositionNow = false;
}
