// Stands in for NGUI's UIButtonScale: only enabled or disabled by the game, nothing is drawn.
using UnityEngine;

public class UIButtonScale : MonoBehaviour
{
}
