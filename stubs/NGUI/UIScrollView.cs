// Stand-in for NGUI's UIScrollView: the notification hooks only (no dragging).
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public delegate void OnDragNotification();

	public OnDragNotification onStoppedMoving;
	public OnDragNotification onMomentumMove;
}
