/// <summary>
/// Layer numbers set up in the project; the NGUI camera renders GUI_LAYER.
/// </summary>
public static class LayerDefinitions
{
	public const int GUI_LAYER = 9;
}
