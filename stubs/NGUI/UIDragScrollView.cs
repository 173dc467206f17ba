// Stands in for NGUI's UIDragScrollView: switched off while its item is dragged; no scroll view is moved.
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
}
