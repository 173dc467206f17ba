// Stands in for NGUI's UIWidgetContainer: base of buttons and grids.
using UnityEngine;

public abstract class UIWidgetContainer : MonoBehaviour
{
}
